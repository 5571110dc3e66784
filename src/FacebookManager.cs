using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {

    public static FacebookManager instance;
    // Use this for initialization
    void Awake () {
        // The first instance survives scene loads and later copies destroy themselves.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else
        {
            Destroy(this.gameObject);
        }
	}
    // Use this for initialization
    void Start () {
        // OnHideUnity receives true when Unity is hidden and false when it is shown again.
        FB.Init(OnInitFacebook, OnHideUnity);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Called when [initialize facebook].
    /// </summary>
    private void OnInitFacebook()
    {
        Debug.Log("Marlow - Facebook initialized");
        // Runs only after initialization has finished.
        FB.ActivateApp();
    }

    /// <summary>
    /// Called when [hide unity].
    /// </summary>
    /// <param name="hide">if set to <c>true</c> [hide].</param>
    private void OnHideUnity(bool hide)
    {
        Debug.Log("Marlow - Unity is Hidden? " + hide);
    }
   
}
