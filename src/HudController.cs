using UnityEngine;

public class HudController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake is the one returned.
    /// </summary>
    private static  HudController sharedInstance;
    public Camera hudCamera;

    public HudController ()
    {

    }

    public static HudController instance
    {
        get{return sharedInstance;}
    }


    void Awake()
    {
        sharedInstance = this;

    }
}
