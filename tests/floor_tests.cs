/*
 * Drives the floor manager only through its public methods, on scenes built by Program.load_scene,
 * and checks the opening layout, the one piece added per mapUpdate_gamePlay, the cap of twelve
 * standing pieces, what gameReStart resets and how sets are picked at random. The helpers read a
 * piece's source prefab from its clone name and its floor_index from the reborn point child. Each
 * test first calls PlayerPrefs.DeleteAll so that keys such as trainingFinished, set by an earlier
 * test, do not carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene and PlayerPrefs are shared: the tests stay in one class, so they run one
// at a time, and each loads a scene of its own through the start.
public class floor_tests
{
    /// <summary>
    /// The list is untyped, so entries are cast; a destroyed entry is still returned and compares
    /// equal to null.
    /// </summary>
    static GameObject piece(mellaria_gamePlayManager manager, int i) {
        return (GameObject)manager.prefab_floor_gameObjects[i];
    }

    static int floor_index(GameObject piece) {
        return piece.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index;
    }

    // The set and index a piece was cloned from, read from its name level_N_floor_I(Clone)
    static (int level, GameObject[] set, int index) origin(mellaria_gamePlayManager manager, GameObject piece) {
        // Example: level_3_floor_5(Clone) loses its suffix and splits into level, 3, floor, 5, so
        // parts[1] is the set number and parts[3] the index.
        string[] parts = piece.name.Replace("(Clone)", "").Split('_');
        // Reads the public field prefab_floor_level_N by reflection, the same field load_scene
        // filled.
        GameObject[] set = (GameObject[])typeof(mellaria_gamePlayManager)
            .GetField("prefab_floor_level_" + parts[1]).GetValue(manager);
        return (int.Parse(parts[1]), set, int.Parse(parts[3]));
    }

    // The opening floor: the first 7 pieces of the set at their prefab positions, counted as one set
    static void assert_opening(mellaria_gamePlayManager manager, GameObject[] set) {
        Assert.Equal(7, manager.prefab_floor_gameObjects.Count);
        for (int i = 0; i < 7; i++) {
            GameObject p = piece(manager, i);
            var (_, from, index) = origin(manager, p);
            // Assert.Same checks that the clone came from the very prefab at index i, not just
            // from one at an equal position.
            Assert.Same(set[i], from[index]);
            Assert.Equal(set[i].transform.position, p.transform.position);
            Assert.Equal(i, floor_index(p));
        }
        Assert.Equal(1, manager.level_alreadyCreateNum);
        Assert.Equal(1, PlayerPrefs.GetInt("playerLife", 0));
    }

    [Fact]
    public void start_builds_the_training_opening() {
        PlayerPrefs.DeleteAll();
        mellaria_gamePlayManager manager = Program.load_scene();
        assert_opening(manager, manager.prefab_floor_level_16);
    }

    [Fact]
    public void play_adds_the_next_piece_and_keeps_twelve() {
        PlayerPrefs.DeleteAll();
        mellaria_gamePlayManager manager = Program.load_scene();
        // Starts at 8 because the opening holds 7 pieces; each call gets the newest piece's
        // floor_index, made - 2, as a character arriving there would, and must append piece made -
        // 1.
        for (int made = 8; made <= 40; made++) {
            GameObject last = piece(manager, made - 2);
            int sets = manager.level_alreadyCreateNum;
            manager.mapUpdate_gamePlay(floor_index(last));

            GameObject added = piece(manager, made - 1);
            Assert.Equal(made, manager.prefab_floor_gameObjects.Count);
            Assert.Equal(made - 1, floor_index(added));
            var (_, set, index) = origin(manager, added);
            var (_, last_set, last_index) = origin(manager, last);
            if (index == 0) {
                // A new set begins once the last one is used up, and goes on from its last piece
                Assert.Equal(last_set.Length - 1, last_index);
                // Example: a last piece at z=80 and a set[0] at z=10 put the added piece at z=90.
                Assert.Equal(set[0].transform.position + last.transform.position, added.transform.position);
                Assert.Equal(sets + 1, manager.level_alreadyCreateNum);
            } else {
                Assert.Same(last_set, set);
                Assert.Equal(last_index + 1, index);
                Assert.Equal(sets, manager.level_alreadyCreateNum);
            }
            List<GameObject> standing = manager.prefab_floor_gameObjects.Cast<GameObject>().Where(p => p != null).ToList();
            // Older pieces are destroyed but keep their slots, so the count keeps growing while at
            // most twelve entries are non-null; made=20 leaves slots 8 to 19 standing.
            Assert.Equal(Math.Min(made, 12), standing.Count);
            Assert.Same(added, standing.Last());
        }
    }

    [Fact]
    public void restart_rebuilds_the_opening_and_resets_the_character() {
        PlayerPrefs.DeleteAll();
        mellaria_gamePlayManager manager = Program.load_scene();
        GameObject chan = GameObject.Find("mellaria_unitychan");
        Vector3 first_position = chan.transform.position;
        for (int i = 0; i < 20; i++) {
            // Passes 6 through 25, as if the character reached each newest piece in turn, so the
            // floor grows to 27 pieces across several sets.
            manager.mapUpdate_gamePlay(6 + i);
        }
        List<GameObject> old = manager.prefab_floor_gameObjects.Cast<GameObject>().ToList();
        // Moves, turns and pushes the character and zeroes playerLife, so the restart has
        // something to reset.
        chan.transform.position = new Vector3(0, 1, 200);
        chan.transform.rotation = Quaternion.Euler(0, 90, 0);
        chan.GetComponent<Rigidbody>().velocity = new Vector3(0, -5, 3);
        PlayerPrefs.SetInt("playerLife", 0);

        manager.gameReStart();

        // Every piece from before the restart, already destroyed or not, must compare equal to
        // null afterwards.
        Assert.All(old, p => Assert.True(p == null));
        assert_opening(manager, manager.prefab_floor_level_16);
        Assert.Equal(first_position, chan.transform.position);
        Assert.Equal(new Quaternion(0, 0, 0, 1), chan.transform.rotation);
        Assert.Equal(new Vector3(0, 0, 0), chan.GetComponent<Rigidbody>().velocity);
        AudioSource music = manager.mainCamera.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Same(manager.mainCamera.GetComponent<mellaria_gameMusic>().backgroundMusic_mainMenu, music.clip);
    }

    [Fact]
    public void random_sets_are_all_fifteen_regular_ones() {
        PlayerPrefs.DeleteAll();
        // With trainingFinished set, the opening is expected to come from the regular sets 1 to 15
        // instead of the training set 16.
        PlayerPrefs.SetInt("trainingFinished", 1);
        mellaria_gamePlayManager manager = Program.load_scene();
        HashSet<int> at_start = new HashSet<int>();
        // With 300 restarts, missing one of 15 equally likely sets is extremely unlikely, though
        // not impossible.
        for (int i = 0; i < 300; i++) {
            manager.gameReStart();
            at_start.Add(origin(manager, piece(manager, 0)).level);
        }
        HashSet<int> in_play = new HashSet<int>();
        // Always passing the newest index adds one piece per call; a piece with index 0 marks a
        // newly begun set, whose level is recorded.
        while (manager.level_alreadyCreateNum < 300) {
            int newest = manager.prefab_floor_gameObjects.Count - 1;
            manager.mapUpdate_gamePlay(newest);
            var (level, _, index) = origin(manager, piece(manager, newest + 1));
            if (index == 0) {
                in_play.Add(level);
            }
        }
        // Comparing the sorted sets with 1 to 15 demands that every regular set appears and that
        // set 16 never does.
        Assert.Equal(Enumerable.Range(1, 15), at_start.OrderBy(n => n));
        Assert.Equal(Enumerable.Range(1, 15), in_play.OrderBy(n => n));
    }
}
