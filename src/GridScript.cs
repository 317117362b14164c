using UnityEngine;

public class GridScript : MonoBehaviour
{
    /// <summary>
    /// Grid position stored in save files as "x;y". Load passes it straight to AddBlock.
    /// </summary>
    public Vector2 Cordinates;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
