// Stand-in for the Facebook SDK for Unity, a sign-in and social service that is not rebuilt here: a plain
// replacement with only the members this project calls. Init marks the SDK initialised at once.
namespace Facebook.Unity {
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() => UnityEngine.Debug.Log("FB: app activated");
    }
}
