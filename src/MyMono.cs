using UnityEngine;

/// <summary>
/// 项目脚本的基类
/// </summary>
public class MyMono : MonoBehaviour
{
}
