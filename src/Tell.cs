using System.Collections.Generic;
/// <summary>
/// Sentences for the Home screen; RandomText shows one of them.
/// </summary>
public class Tell {

    public static List<string> Sentence()
    {
        return new List<string>
        {
            "撞墙不可怕，再来一次就好",
            "方块没有放弃，你也不要",
            "慢一点，看清前进方向的左右",
            "每一次毁坏，都离通关更近一步",
            "差一点点就拿到所有金币了",
        };
    }
}
