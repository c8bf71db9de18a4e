/*
 * Sits on a level prefab, tells Menu_LevelSelect when the level has started and keeps the latest
 * instance in self, so spawnFrom can clone its pieces from an index onward and cleanup can destroy
 * every clone made since.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wrapper : MonoBehaviour
{
    public GameObject[] pieces;

    static Wrapper self;
    static List<GameObject> spawned = new List<GameObject>();

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        Menu_LevelSelect.RegisterLevelDidLoad();
    }

    public static void spawnFrom(int inIndex)
    {
        for(int i = inIndex; i < self.pieces.Length; i++)
            spawned.Add(Instantiate(self.pieces[i]) as GameObject);
    }

    public static void cleanup()
    {
        foreach(GameObject go in spawned)
            Destroy(go);
        spawned.Clear();
    }
}
