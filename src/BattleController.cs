/*
 * Publishes the last awakened BattleController through a static instance property, which is null
 * until some Awake runs.
 */
using UnityEngine;

public class BattleController : MonoBehaviour
{

    private static  BattleController sharedInstance;

    public BattleController ()
    {

    }

    public static BattleController instance
    {
        get{return sharedInstance;}
    }

    void Awake()
    {
        sharedInstance = this;
    }

}
