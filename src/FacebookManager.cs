/*
 * Starts the Facebook SDK when the object starts and logs an app activation once setup completes.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {
        FB.Init(OnInitComplete, OnHideUnity, null);
    }

    private void OnInitComplete()
    {
        Debug.LogError("Facebook Init Success");
        FB.ActivateApp();
    }

    private void OnHideUnity(bool isGameShown)
    {
       
    }
}
