// The start: does Unity's part. Loads the scene, calls Start, then calls the manager's public
// methods as the rest of the game would: mapUpdate_gamePlay STEPS times, then gameReStart.
// Usage: dotnet run --project example -- [STEPS] [trained]
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args) {
        int steps = args.Length > 0 && int.TryParse(args[0], out int n) ? n : 10;
        // Stands in for a training finished earlier
        if (args.Contains("trained")) {
            PlayerPrefs.SetInt("trainingFinished", 1);
        }

        mellaria_gamePlayManager manager = load_scene();
        print_floor("Start", manager);

        GameObject chan = GameObject.Find("mellaria_unitychan");
        chan.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The character runs on along the floor
        chan.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 8);
        for (int i = 0; i < steps; i++) {
            // The character reaches the newest floor
            GameObject newest = (GameObject)manager.prefab_floor_gameObjects[manager.prefab_floor_gameObjects.Count - 1];
            chan.transform.position = newest.transform.position;
            manager.mapUpdate_gamePlay(newest.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index);
        }
        print_floor("after " + steps + " mapUpdate_gamePlay", manager);

        manager.gameReStart();
        print_floor("gameReStart", manager);
        AudioSource music = manager.mainCamera.GetComponent<AudioSource>();
        Console.WriteLine("character at " + chan.transform.position + ", rotation " + chan.transform.rotation
            + ", velocity " + chan.GetComponent<Rigidbody>().velocity);
        Console.WriteLine("playing: " + (music.isPlaying ? music.clip.name : "nothing"));
    }

    // Builds the scene anew, fills the manager's fields as the scene would, and calls Start
    public static mellaria_gamePlayManager load_scene() {
        foreach (GameObject old in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
            UnityEngine.Object.Destroy(old);
        }

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<AudioSource>();
        mainCamera.AddComponent<mellaria_gameMusic>().backgroundMusic_mainMenu = new AudioClip { name = "mainMenu" };

        GameObject chan = new GameObject("mellaria_unitychan");
        chan.AddComponent<Rigidbody>();
        chan.transform.position = new Vector3(0, 1, 0);

        mellaria_gamePlayManager manager = new GameObject("gamePlayManager").AddComponent<mellaria_gamePlayManager>();
        manager.mainCamera = mainCamera;
        // Set n (16 is the training set) has 7 + n % 4 pieces, 10 apart, each with a reborn point
        for (int set = 1; set <= 16; set++) {
            GameObject[] pieces = new GameObject[7 + set % 4];
            for (int i = 0; i < pieces.Length; i++) {
                pieces[i] = new GameObject("level_" + set + "_floor_" + i);
                pieces[i].transform.position = new Vector3(0, 0, 10 * (i + 1));
                GameObject rebornPoint = new GameObject("rebornPoint");
                rebornPoint.transform.position = pieces[i].transform.position + new Vector3(0, 1, 0);
                rebornPoint.transform.parent = pieces[i].transform;
                rebornPoint.AddComponent<game_floor_rebornPoint_manager>();
            }
            typeof(mellaria_gamePlayManager).GetField("prefab_floor_level_" + set).SetValue(manager, pieces);
        }

        manager.gameObject.SendMessage("Start");
        return manager;
    }

    static void print_floor(string title, mellaria_gamePlayManager manager) {
        Console.WriteLine("== " + title + ": sets begun " + manager.level_alreadyCreateNum);
        foreach (GameObject piece in manager.prefab_floor_gameObjects) {
            if (piece != null) {
                Console.WriteLine("  " + piece.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index
                    + " " + piece.name + " " + piece.transform.position);
            }
        }
    }
}
