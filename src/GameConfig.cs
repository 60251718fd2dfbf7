public class GameConfig
{
    /// <summary>
    /// These numbers are the goType values passed to the pool and to GetPrefabWithType.
    /// </summary>
    public enum PrefabEnum
    {
        Null = 0,
        Busketball = 1, //篮球
        Vase = 2, //花瓶
        Stone = 3, //石头
        Stool = 4,  //月牙
        Skill1=5,//连接技1
        Skill2=6,//连接技2
        LiuLian=7,//六连点
        Pumpkin=8//南瓜
    }

}
