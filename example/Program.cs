// The start: does the host's part, building the round's scene in code, with blank placeholders
// for prefabs and art, and running its frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's scene, as the editor's scene would hold it; the tests build theirs here too.
/// </summary>
public static class Round
{
    // Returns the cell counter.
    public static Text Build()
    {
        // Camera.main returns the first camera on an active object, so this one becomes the main
        // camera the tests read.
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject fader = new GameObject("Transitioner");
        // The renderer goes on first, since AddComponent runs Awake at once and Transitioner's
        // Awake looks the renderer up.
        fader.AddComponent<SpriteRenderer>();
        Engine.Serialize(fader.AddComponent<Transitioner>(), "fadeTime", 1f);

        // x and y each take -16, 0 and 16, giving nine cells 16 apart on a 3 by 3 grid centred on
        // the origin.
        for (int x = -16; x <= 16; x += 16)
        {
            for (int y = -16; y <= 16; y += 16)
            {
                GameObject cell = new GameObject("Cell") { tag = "Cell" };
                cell.transform.position = new Vector3(x, y, 0);
                // spreadTime is read only when the cell is infected, so setting it after
                // AddComponent is early enough.
                Engine.Serialize(cell.AddComponent<Cell>(), "spreadTime", 3f);
            }
        }

        // Handed to the manager below as enemySpawner; being inactive, this one is never counted
        // among the spawners Main prints.
        GameObject spawner = Placeholder("Spawner");
        spawner.AddComponent<SpriteRenderer>();
        MacrophageBreeding breeding = spawner.AddComponent<MacrophageBreeding>();
        breeding.enemies = new List<GameObject> { Placeholder("Enemy") };
        // Private fields, so they are filled through Serialize rather than by assignment.
        Engine.Serialize(breeding, "shakeThreshold", 3f);
        Engine.Serialize(breeding, "shakeIncrease", 1f);
        Engine.Serialize(breeding, "floatSpeed", 20f);
        Engine.Serialize(breeding, "rotateSpeed", 90f);
        Engine.Serialize(breeding, "growFactor", 0.5f);
        Engine.Serialize(breeding, "amountToSpawn", 3);

        GameObject managerObject = new GameObject("GameManager");
        managerObject.AddComponent<AudioSource>();
        GameManager manager = managerObject.AddComponent<GameManager>();
        // The music has its own object, so its volume is read apart from the manager's
        // AudioSource.
        manager.music = new GameObject("Music").AddComponent<AudioSource>();
        manager.lose1 = Placeholder("Lose1");
        manager.lose2 = Placeholder("Lose2");
        manager.lose3 = Placeholder("Lose3");
        manager.win1 = Placeholder("Win1");
        manager.win2 = Placeholder("Win2");
        manager.win3 = Placeholder("Win3");
        manager.retry = Placeholder("Retry");
        manager.enemySpawner = spawner;
        manager.damageIndicator = Placeholder("DamageIndicator");
        manager.spreadWarning = Placeholder("SpreadWarning");
        Engine.Serialize(manager, "flash", Placeholder("Flash"));
        manager.spawnRate = 3;
        manager.decreaseBy = 0.5f;
        manager.decreaseEvery = 4;
        manager.spawnRateMin = 1.5f;
        manager.spawnRateMinVaxed = 2;
        // Returned so the host and tests can read the counter text.
        Text cellText = new GameObject("Cell Counter").AddComponent<Text>();
        Engine.Serialize(manager, "cellText", cellText);
        return cellText;
    }

    // Inactive, so it neither runs nor is found; tagged with its name, so its active copies are.
    static GameObject Placeholder(string name)
    {
        GameObject placeholder = new GameObject(name) { tag = name };
        placeholder.SetActive(false);
        return placeholder;
    }

    static void Main()
    {
        Text cellText = Round.Build();
        // 1200 frames of 1/60 s make 20 simulated seconds.
        for (int frame = 1; frame <= 20 * 60; frame++)
        {
            Engine.Step(1f / 60);
            // Prints once per simulated second, with frame / 60 running from 1 to 20.
            if (frame % 60 == 0)
            {
                Console.WriteLine($"{frame / 60,2} s  cells {cellText.text}  spawners {GameObject.FindGameObjectsWithTag("Spawner").Length}"
                    + $"  enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}  spawnRate {GameManager.instance.spawnRate}");
            }
        }
    }
}
