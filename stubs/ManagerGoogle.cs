// Stand-in for the ads manager (Google ads): shows no ads; it records and logs whether the small banner is hidden.
using UnityEngine;

public class ManagerGoogle : MonoBehaviour
{
    public static ManagerGoogle Instance;
    public bool smallBannerHidden;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void HideSmallBanner(bool hide)
    {
        smallBannerHidden = hide;
        Debug.Log("Ads: small banner hidden " + hide);
    }
}
