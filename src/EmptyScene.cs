using UnityEngine;

public class EmptyScene : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        Handheld.StartActivityIndicator();
        // The spinner shows while "play" loads asynchronously.
        Application.LoadLevelAsync("play");
	}
}
