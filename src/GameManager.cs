/*
 * Runs one round of a cell-defense game as a scene-wide singleton. At Start it gathers every
 * object tagged Cell and begins a self-repeating Invoke loop that places enemy spawners, while a
 * second loop shortens the spawn interval toward a floor. Other objects report infections through
 * InfectRandom, InfectAdjacent and SpreadWarn, and each recount in UpdateCellCounter refreshes the
 * on-screen count and calls Lose once no healthy cell remains. Lose and Win share CleanBoard and
 * the gameOver flag, so whichever runs first ends the round and the other then does nothing. The
 * end panel shown depends on the Endless and BCGBoost PlayerPrefs values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject lose1;
    public GameObject lose2;
    public GameObject lose3;
    public GameObject win1;
    public GameObject win2;
    public GameObject win3;
    public GameObject retry;
    [HideInInspector] public string state;
    public static GameManager instance;
    public GameObject enemySpawner;
    public float spawnRate;
    public float decreaseBy;
    public float decreaseEvery;
    public float spawnRateMin;
    /// <summary>
    /// Replaces spawnRateMin in Start when BCGBoost is 2.
    /// </summary>
    public float spawnRateMinVaxed;
    [SerializeField] public List<Cell> cells;
    public GameObject damageIndicator;
    [HideInInspector] public int totalKills = 0;
    [SerializeField] private Text cellText;
    public GameObject spreadWarning;
    [HideInInspector] public bool gameOver;
    /// <summary>
    /// Limits SpreadWarn to one warning per 4 seconds; ResetSpreadWarn sets it back.
    /// </summary>
    bool spreadWarnReady = true;
    bool won = false;
    AudioSource winSound;
    [SerializeField] GameObject flash;
    public AudioSource music;

    /// <summary>
    /// The first GameManager to wake becomes instance; any later one destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        if(PlayerPrefs.GetInt("BCGBoost", 0) == 2)
        {
            spawnRateMin = spawnRateMinVaxed;
        }
        winSound = GetComponent<AudioSource>();
        state = "Normal";
        // The first spawn comes after 5 seconds; SpawnEnemy then reschedules itself, so this
        // single call starts the loop that CleanBoard cancels.
        Invoke("SpawnEnemy", 5);
        Invoke("DecreaseSpawnRate", decreaseEvery);
        // The cells list is rebuilt from tagged objects, replacing whatever was set in the
        // inspector.
        GameObject[] tempCells = GameObject.FindGameObjectsWithTag("Cell");
        cells = new List<Cell>();
        foreach (GameObject cell in tempCells)
        {
            cells.Add(cell.GetComponent<Cell>());
        }
        UpdateCellCounter();
    }

    // Update is called once per frame
    void Update()
    {
        // Only after a loss: the volume moves 2·deltaTime of the way to zero each frame, about 3%
        // per frame at 60 fps, so it fades out smoothly.
        if(gameOver == true && won == false)
        {
            music.volume = Mathf.Lerp(music.volume, 0, 2 * Time.deltaTime);
        }
    }

    public void SpreadWarn()
    {
        if(spreadWarnReady && !gameOver)
        {
            spreadWarnReady = false;
            Invoke("ResetSpreadWarn", 4);
            Instantiate(spreadWarning, new Vector3(0, -100, 0), Quaternion.identity);
        }
    }

    private void ResetSpreadWarn()
    {
        spreadWarnReady = true;
    }

    void SpawnEnemy()
    {
        // The integer overload excludes the upper bound, so this yields 0 to 3.
        int spawnLocation = UnityEngine.Random.Range(0, 4); //generate 1 of the 4
        // Rescheduling reads the current spawnRate, so the cuts made by DecreaseSpawnRate take
        // effect on the next spawn.
        Invoke("SpawnEnemy", spawnRate);

        float xPos = 0;
        float yPos = 0;

        // Values 1 and 3 put the spawner past the left or right edge, with x from ±350 to ±400 and
        // y anywhere within ±230.
        if (spawnLocation == 1 || spawnLocation == 3)
        {
            xPos = UnityEngine.Random.Range(350f, 400f) * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
            yPos = UnityEngine.Random.Range(-230f, 230f);
        }
        // Values 0 and 2 put it above or below, with x within ±400 and y from ±200 to ±230, so
        // sides and top/bottom are equally likely.
        if (spawnLocation == 0 || spawnLocation == 2)
        {
            xPos = UnityEngine.Random.Range(-400f, 400f);
            yPos = UnityEngine.Random.Range(200f, 230f) * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
        }

        Instantiate(enemySpawner, new Vector3(xPos, yPos, 0), Quaternion.identity);

    }

    public void InfectRandom()
    {
        if (!gameOver)
        {
            List<Cell> uninfectedCells = new List<Cell>();
            foreach (Cell cell in cells)
            {
                if (!cell.infected && !cell.dead)
                {
                    uninfectedCells.Add(cell);
                }
            }

            // If no healthy cell is left nothing is infected, but the damage indicator and recount
            // below still run.
            if (uninfectedCells.Count >= 1)
            {
                uninfectedCells[UnityEngine.Random.Range(0, uninfectedCells.Count)].Infect();
            }
            Instantiate(damageIndicator, Vector3.zero, Quaternion.identity);
            UpdateCellCounter();
        }
    }

    public void InfectAdjacent(float xPos, float yPos)
    {
        if(!gameOver)
        {
            List<Cell> uninfectedCells = new List<Cell>();

            // Neighbours sit 16 units away on each axis; GetCellAtPos uses exact float equality,
            // so a neighbour is found only when its position matches the offset exactly.
            if (GetCellAtPos(xPos - 16, yPos) != null && !GetCellAtPos(xPos - 16, yPos).infected && !GetCellAtPos(xPos - 16, yPos).dead)
            {
                uninfectedCells.Add(GetCellAtPos(xPos - 16, yPos));
            }
            if(GetCellAtPos(xPos + 16, yPos) != null && !GetCellAtPos(xPos + 16, yPos).infected && !GetCellAtPos(xPos + 16, yPos).dead)
            {
                uninfectedCells.Add(GetCellAtPos(xPos + 16, yPos));
            }
            if (GetCellAtPos(xPos, yPos - 16) != null && !GetCellAtPos(xPos, yPos - 16).infected && !GetCellAtPos(xPos, yPos - 16).dead)
            {
                uninfectedCells.Add(GetCellAtPos(xPos, yPos - 16));
            }
            if (GetCellAtPos(xPos, yPos + 16) != null && !GetCellAtPos(xPos, yPos + 16).infected && !GetCellAtPos(xPos, yPos + 16).dead)
            {
                uninfectedCells.Add(GetCellAtPos(xPos, yPos + 16));
            }

            if (uninfectedCells.Count > 0)
            {
                uninfectedCells[UnityEngine.Random.Range(0, uninfectedCells.Count)].Infect();
            }
            UpdateCellCounter();
        }
    }

    /// <summary>
    /// Linear scan comparing only x and y; returns the first match, or null when none matches.
    /// </summary>
    private Cell GetCellAtPos(float xPos, float yPos)
    {
        foreach(Cell cell in cells)
        {
            if(cell.transform.position.x == xPos && cell.transform.position.y == yPos)
            {
                return cell;
            }
        }
        return null;
    }

    public void UpdateCellCounter()
    {
        int currentCells = 0;
        for (int i = 0; i < cells.Count; i++)
        {
            if (!cells[i].infected && !cells[i].dead)
            {
                currentCells++;
            }
        }
        // For example, 12 healthy cells out of 20 shows "12/20".
        cellText.text = currentCells + "/" + cells.Count;

        // With an empty cells list the count is also zero, so Lose runs right away.
        if (currentCells == 0)
        {
            Lose();
        }
    }

    public void Lose()
    {
        if(!gameOver)
        {
            // CleanBoard runs before gameOver is set, and the guard makes repeated Lose or Win
            // calls harmless.
            CleanBoard();
            gameOver = true;

            Camera.main.backgroundColor = Constants.red;

            won = false;
            // The defeat panel appears after a 3-second delay, while Win shows its panel at once.
            Invoke("GoToGameOver", 3);
        }
    }

    public void Win()
    {
        if (!gameOver)
        {
            CleanBoard();
            gameOver = true;
            won = true;
            // Outside endless mode the BCGBoost value selects the panel; any value other than 0 or
            // 1 shows win3.
            if(PlayerPrefs.GetInt("Endless", 0) == 0)
            {
                if(PlayerPrefs.GetInt("BCGBoost", 0) == 0)
                {
                    win1.SetActive(true);
                }
                else if(PlayerPrefs.GetInt("BCGBoost",0) == 1)
                {
                    win2.SetActive(true);
                }
                else //equal 2
                {
                    win3.SetActive(true);
                }
            }
            else //ENDLESS MODE ACTIVATION!
            {
                retry.SetActive(true);
            }
        }
    }

    public void GoToVictory()
    {
        // Fades to the scene named Closing and plays the AudioSource on this object.
        Transitioner.instance.FadeIn("Closing");
        winSound.Play();
    }

    private void GoToGameOver()
    {
        if (PlayerPrefs.GetInt("Endless", 0) == 0)
        {
            if (PlayerPrefs.GetInt("BCGBoost", 0) == 0)
            {
                lose1.SetActive(true);
            }
            else if (PlayerPrefs.GetInt("BCGBoost", 0) == 1)
            {
                lose2.SetActive(true);
            }
            else //equal 2
            {
                lose3.SetActive(true);
            }
        }
        else //ENDLESS MODE ACTIVATION!
        {
            retry.SetActive(true);
        }
    }

    void CleanBoard()
    {
        Instantiate(flash, Vector3.zero, Quaternion.identity);
        // Cancelling the spawn loop first stops new spawners from appearing after the tagged
        // objects below are destroyed.
        CancelInvoke("SpawnEnemy");
        //Clear any old spawners
        GameObject[] spawnersToClear = GameObject.FindGameObjectsWithTag("Spawner");
        foreach (GameObject spawner in spawnersToClear)
        {
            Destroy(spawner);
        }
        //Clear any preexisting enemies that don't have spawners
        GameObject[] enemiesToClear = GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject enemy in enemiesToClear)
        {
            Destroy(enemy);
        }
    }

    void DecreaseSpawnRate()
    {
        // For example, with spawnRate 3, decreaseBy 0.5 and spawnRateMin 1, the interval becomes
        // 2.5, 2, 1.5, 1, then stays at 1.
        Invoke("DecreaseSpawnRate", decreaseEvery);

        spawnRate -= decreaseBy;

        if(spawnRate < spawnRateMin)
        {
            spawnRate = spawnRateMin;
        }
    }
}
