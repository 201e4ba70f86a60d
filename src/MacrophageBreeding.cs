/*
 * Drives an object that spins, drifts straight away from the world origin and shakes harder over
 * time until it bursts into enemies. shakeAmount rises linearly each frame, and its ratio to
 * shakeThreshold scales the object up, tints it from white to red and widens the random jitter.
 * Once the threshold is reached, Pop spawns amountToSpawn random prefabs from enemies at the
 * current position and destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MacrophageBreeding : MonoBehaviour
{
    /// <summary>
    /// This holds the smooth drift path; each frame the transform eases toward it and the jitter is
    /// added on top, so the shake never builds up into the movement.
    /// </summary>
    private Vector3 posHolder;
    private Vector3 dir;
    float shakeAmount;
    [SerializeField] float shakeThreshold;
    [SerializeField] float shakeIncrease;
    [SerializeField] float floatSpeed;
    [SerializeField] float rotateSpeed;
    int rotateDir;
    [SerializeField] float growFactor;
    SpriteRenderer sr;
    public List<GameObject> enemies;
    [SerializeField] int amountToSpawn;
    // Start is called before the first frame update
    void Start()
    {
        rotateDir = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        sr = GetComponent<SpriteRenderer>();
        posHolder = this.transform.position;
        // An object placed at the origin gets a zero direction and does not drift.
        dir = (transform.position - Vector3.zero).normalized;
    }

    // Update is called once per frame
    void Update()
    {
        //rotate
        transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + rotateDir * rotateSpeed * Time.deltaTime);
        //grow with shake
        transform.localScale = Vector3.one + (shakeAmount / shakeThreshold) * (Vector3.one * growFactor);
        //change color
        sr.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 0, 0, 1), shakeAmount / shakeThreshold);
        //float in 1 direction
        posHolder += dir * floatSpeed * Time.deltaTime;
        //increase shake
        shakeAmount += shakeIncrease * Time.deltaTime;

        if(shakeAmount >= shakeThreshold)
        {
            Pop();
        }

        //apply pos and shake
        transform.position = Vector3.Lerp(transform.position, posHolder, 10 * Time.deltaTime) + 
            new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), 0);


    }

    void Pop()
    {
        for (int i = 0; i < amountToSpawn; i++)
        {
            Instantiate(enemies[UnityEngine.Random.Range(0, enemies.Count)], transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
