// Stand-in for Unity Ads, an ad service that is not rebuilt: Initialize keeps the game id and no ad is shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static string gameId { get; private set; }

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
        }
    }
}
