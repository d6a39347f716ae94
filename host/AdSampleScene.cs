// The ad library's sample scene "AdSample" (the scene file is not here): AdMainSample and its AdLauncher, whose AdInformation
// lists the Adfurikun native video view; the Adfurikun SDK object, with the view's callback thread beside it; the sample's
// buttons (load, show, switch) and its log.
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.Ad;

public static partial class Scenes
{
    static void AdSampleScene()
    {
        var canvas = Build.Obj("AdSampleCanvas");
        Build.Add<Canvas>(canvas);
        var sdk = Build.Obj("Adfurikun", canvas);
        sdk.AddComponent<AdfurikunMovieNativeAdViewUtility>();
        sdk.AddComponent<AdfurikunMovieNativeAdViewThread>();
        var view = Build.Obj("MovieNativeAdView", canvas).AddComponent<AdfurikunMovieNativeAdView>();
        var sample = Build.Obj("AdMainSample", canvas);
        var launcher = sample.AddComponent<AdLauncher>();
        Build.Set(launcher, "_adInformation", new AdInformation(new[] { new AdParameter { adView = view } }));
        var main = sample.AddComponent<AdMainSample>();
        Build.Set(main, "_adLauncher", launcher);
        Build.Set(main, "_image", Build.Add<Image>(Build.Obj("Loading", sample)));
        var log = Set(main, "_log", Label(sample, "Log", ""));
        Button(sample, "LoadButton", "Load", main.Load);
        Button(sample, "ShowButton", "Show", main.Show);
        Button(sample, "SwitchButton", "Switch", () => main.SwitchActive(log.gameObject));
        Build.Activate();
    }
}
