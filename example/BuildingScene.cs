public static partial class Scenes
{
    static void BuildBuildingScene()
    {
    }

    static void BuildGameScene()
    {
    }
}
