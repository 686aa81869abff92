// Stand-in for the novel engine, which cannot be had here: it records the scenario it was asked to
// play, for the host to show, and plays nothing.
namespace Novel
{
    public static class NovelSingleton
    {
        public static class StatusManager
        {
            public static string scenario;
            public static string label;

            public static void callJoker(string file, string label)
            {
                scenario = file;
                StatusManager.label = label;
            }
        }
    }
}
