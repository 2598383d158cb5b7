/*
 * Holds per-segment road data and static state for the road the car is on. Setting CurRoad turns
 * the car's sand effect on for ShaTan and YanShi roads and off for all others. Setting
 * NormalSpeedCur passes the value to CarController.ChangeBaseSpeed. Both setters need
 * CarController.Instance to exist.
 */
using UnityEngine;

public class RoadSetting : MonoBehaviour
{

    #region 静态属性，当前环境的道路信息

    private static RoadSetting curRoad;
    public static RoadSetting CurRoad
    {
        get { return RoadSetting.curRoad; }
        set {
            RoadSetting.curRoad = value;
            //按照各种条件修改
            if (RoadSetting.curRoad.roadType == RoadType.ShaTan ||
                RoadSetting.curRoad.roadType == RoadType.YanShi)
            {
                CarController.Instance.effectSand.FlagSand = true;
            }
            else
            {
                CarController.Instance.effectSand.FlagSand = false;
            }
        }
    }
    private static float baseSpeedCur;
    /// <summary>
    /// This property only has a setter, and the stored baseSpeedCur is not read anywhere in this
    /// class.
    /// </summary>
    public static float NormalSpeedCur
    {
        set
        {
            baseSpeedCur = value;
            CarController.Instance.ChangeBaseSpeed(baseSpeedCur);
        }
    }

    #endregion


    public float RoadSize = 88;

    /// <summary>
    /// 与基准线相比的速度
    /// </summary>
    public float speedOffset;

    public RoadType roadType;
    /// <summary>
    /// 道路节点头部Z坐标
    /// </summary>
    [HideInInspector]
    public float positionHeadZ;

    public enum RoadType
    {
        HaiMian, LuDi, Prepare, ShaTan, ShuLin, YanShi,
    }


}
