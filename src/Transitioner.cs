using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen to black over fadeTime seconds, then loads the next scene.
/// </summary>
public class Transitioner : MonoBehaviour
{
    public static Transitioner instance;
    [SerializeField] float fadeTime;
    SpriteRenderer sr;
    string sceneToLoad;
    float fadeTimer;

    void Awake()
    {
        instance = this;
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (sceneToLoad != null)
        {
            fadeTimer += Time.deltaTime;
            sr.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), fadeTimer / fadeTime);
            if (fadeTimer >= fadeTime)
            {
                SceneManager.LoadScene(sceneToLoad);
                // Cleared so the scene is loaded once.
                sceneToLoad = null;
            }
        }
    }

    public void FadeIn(string scene)
    {
        sceneToLoad = scene;
    }
}
