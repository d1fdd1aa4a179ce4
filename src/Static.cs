/// <summary>
/// Values that outlive scene loads. gameManage.btnMain sets GameStay to 2 before the main scene.
/// </summary>
public class Static
{
    public static int GameStay;
}
