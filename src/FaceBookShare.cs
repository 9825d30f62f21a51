/*
 * Captures the current screen into a texture and hands it, with the player's score in a message,
 * to an Android share intent, then destroys the texture.
 */
using UnityEngine;
using System.Collections;

public class FaceBookShare : MonoBehaviour {


    public Texture2D texImage;


    void Start()
    {
    }

    public void Share()
    {
        StartCoroutine(PostFB());
    }


    IEnumerator PostFB()
    {
        // ReadPixels needs the finished frame, so capture waits until rendering ends.
        yield return new WaitForEndOfFrame ();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);

        tex.ReadPixels (new Rect(0, 0, width, height), 0, 0);
        tex.Apply ();
		yield return new WaitForSeconds(0f);
        


        AndroidSocialGate.StartShareIntent (string.Empty, "Just scored "+GameManager.Instance.score.ToString()+" points in Project J! Check it out on the App Store and Google Play", tex, "face");
        Destroy(tex);
        yield return new WaitForSeconds(0f);

    }
}
