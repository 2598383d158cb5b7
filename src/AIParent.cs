/*
 * Base for obstacles and triggers that react to the car. Each subclass points fp at its own
 * serialized array of named settings in Awake, and SetFields then picks the entry by name, storing
 * its position in index for the subclass to read. CrashWithCar plays the crash sound for
 * barrierType, passes weight to the car and switches on the Fly component.
 */
using UnityEngine;

public class AIParent : MyMono
{
    //障碍物的类型，用于不同的障碍物碰撞声音
    public BarrierType barrierType;
    public enum BarrierType//障碍物类型,Box箱子,Drum桶,Stone石头,Woods木头,Shark鲨鱼,Other其他
    {
        Box,
        Drum,
        Stone,
        Woods,
        Shark,
        Other
    }
    public Transform shadow;
    public Fly fly;
    public float weight;
    protected int index = 0;//命中的下标
    protected FieldsParent[] fp;//fp由子类指定
    //碰撞车子时的反应
    public void CrashWithCar()
    {
        AudioManager.AudioCrash.TestCur(barrierType);
        CarController.Instance.Crash(weight,true);
        fly.enabled = true;
    }

    public class FieldsParent
    {
        public string name;
        public bool IsMe(string name)
        {
            return this.name.Equals(name);
        }
    }
    /// <summary>
    /// 在fp[]中查找
    /// </summary>
    public virtual void FindFirstOccurrence(string s)
    {
        // Counts positions so the first entry whose name matches exactly wins when names repeat.
        int i = 0;
        if (fp == null)
        {
            Debug.LogError("fp is null");
            return;
        }
        foreach (FieldsParent item in fp)
        {
            if (item.IsMe(s))
            {
                index = i;
                return;
            }
            i ++;
        }
        // With no match index keeps its old value, 0 unless set before.
        Debug.LogError("找不到ai"+":"+s);
    }
    // 设置fp[]的下标
    public void SetFields(string name)
    {
        print("name: " + name);
        FindFirstOccurrence(name);
    }
}
