using UnityEngine;

public class SpawnHearts : MonoBehaviour
{
    public GameObject canvas;
    public GameObject heart;
    public float spawnTime = 2f;
    // Start is called before the first frame update
    void Start()
    {
        // The method is found by its string name, so renaming spawnheart stops spawning without a
        // compile error. The first heart appears after spawnTime, and then one every spawnTime.
        InvokeRepeating("spawnheart", spawnTime,spawnTime);

    }

    // Update is called once per frame
    void Update()
    {

    }
    void spawnheart()
    {
        // A false worldPositionStays keeps the prefab's local layout under the canvas.
        GameObject hrt =  GameObject.Instantiate(heart, canvas.transform , false);
    }
}
