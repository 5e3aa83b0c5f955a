/*
 * Waits for a few Update frames, then marks the game manager, the player and the main camera to
 * survive scene loads. On the next frame it logs every loaded texture by size and loads the
 * MainMenu scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartGame : MonoBehaviour
{
    protected int frameCount;
    public StartGame()
    {
    }
    void Start()
    {
        frameCount = 0;
    }

    void Update()
    {
        frameCount++;
        // frameCount reaches 1 on the first Update, so these steps run on the sixth and seventh
        // Updates. Later counts match neither branch.
        if (frameCount == 6)
        {
            DontDestroyOnLoad(MyGameMgr.getInstance().gameObject);
            DontDestroyOnLoad(GameActorPlayer.instance.gameObject);
            DontDestroyOnLoad(Camera.main.gameObject);
        }
        else if (frameCount == 7)
        {
            printDebugTextureInfo();
            Application.LoadLevel("MainMenu");
        }
	}

    private void printDebugTextureInfo()
    {
        Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
        print("Found " + textures.Length + " textures");
        List<Texture> myList = new List<Texture>();
        for (int i = 0; i < textures.Length; i++ )
        {
            myList.Add(textures[i]);
        }
        // Sorts by pixel area from largest to smallest: comparing r2's area with r1's reverses the
        // usual order, so 1024x1024 comes before 512x512.
        myList.Sort((r1, r2) => {
            int x = r1.width * r1.height;
            return (r2.width * r2.height).CompareTo(x);
        });
        string s = string.Empty;
        foreach (Texture t in myList)
        {
            s += t.name + ": " + t.width + " x " + t.height + "\n";
        }
        print(s);
    }
}
