// Stand-in for UnityEngine's Screen, SystemInfo and device enums (Unity is not here): a 1080x1920 portrait phone.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These never change here; Unity reports the current screen or window size, which can
        /// change with rotation or resizing.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn Phone";
        public static string operatingSystem => "Android OS 10 / API-29 (StandIn)";
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hugarian = Hungarian,
    }
}
