/*
 * Writes the base's occupied grid cells to a text file under persistentDataPath, one line per cell
 * in the form "x;y,blockIndex". The file name comes from the PlayerPrefs key CurBase, and Start
 * reads the same file back to rebuild the base through BaseBuildingScript. After writing, Save
 * hides MainCanvas, moves the camera and selects block 0. Once the frame has rendered, it stores a
 * PNG screenshot next to the save file.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

/* 

    Goal: SAVE AND LOAD BASES

*/

public class SaveLoadScript : MonoBehaviour
{
    public BaseBuildingScript BuildingScript;
    public String Name;

    public void Save()
    {
        Debug.Log("Save called");

        String FinalData = String.Empty;

        // Read throuhg all the Grids and SAVE Ocupied ones
        for (int j = 0; j < BuildingScript.Grids.Length; j++)
        {
            // Stays 0 when the cell's block matches no entry, so an unrecognised block is saved as
            // index 0.
            int SpawnID = 0;

            if (BuildingScript.Grids[j].transform.childCount > 0)
            {
                // Find Block ID in the Entire Block array
                for (int b = 0; b < BuildingScript.Blocks.Length; b++)
                {
                    // Only the cell's first child is read. Its name is compared with the prefab
                    // name plus the "(Clone)" suffix Unity adds to instantiated copies.
                    if (BuildingScript.Grids[j].transform.GetChild(0).name == BuildingScript.Blocks[b].name + "(Clone)")
                    {
                        SpawnID = b;

                        break;
                    }
                }

                // Load reads these values with Convert.ToInt32, which accepts them only as whole
                // numbers, as in "3;-2,5".
                FinalData += BuildingScript.Grids[j].GetComponent<GridScript>().Cordinates.x.ToString() + ";" + BuildingScript.Grids[j].GetComponent<GridScript>().Cordinates.y.ToString() + "," + SpawnID.ToString() + Environment.NewLine; // RAW FORMAT "Cox;Coy,BlockType\n"
                
            }
        }

        // Opening the path this way replaces any existing save with the new text.
        StreamWriter Writer = new StreamWriter(Application.persistentDataPath + "/" + Name);
        Writer.Write(FinalData);
        Writer.Close();

        // Disable UI
        GameObject.Find("MainCanvas").SetActive(false);

        // Reset camera position
        Camera.main.transform.position = new Vector3(-0.2f, 1.3f, -100);

        // Select Delete Tool
        FindObjectOfType<BlockSelectionScript>().SelectBlock(0);

        // Take screenshot of base here
        StartCoroutine(TakeScreenshot(Application.persistentDataPath + "/" + PlayerPrefs.GetInt("CurBase").ToString() + ".png"));
    }

    IEnumerator TakeScreenshot(String screen_path)
    {
        // ReadPixels needs the finished frame, so the capture shows the screen after the canvas
        // was hidden and the camera moved.
        yield return new WaitForEndOfFrame();
        int resWidth = Screen.width;
        int resHeight = Screen.height;
        Texture2D tex = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        File.WriteAllBytes(screen_path, bytes);
        Debug.Log("Screenshot (" + screen_path + ") saved!");
    }

    public void Load()
    {
        Debug.Log("Load called");

        String Data = String.Empty;

        // If the save file does not exist, this throws before ClearAllBlocks runs, so the current
        // blocks stay in place.
        StreamReader Reader = new StreamReader(Application.persistentDataPath + "/" + Name);

        // Clear All Blocks
        BuildingScript.ClearAllBlocks();

        // Line by Line
        while ((Data = Reader.ReadLine()) != null)
        {
            // COX;COY,BLOCKTYPE
            String[] Result = Data.Split(',');
            Vector2 Coordinates = new Vector2(0, 0);
            Coordinates.x = Convert.ToInt32(Result[0].Split(';')[0]);
            Coordinates.y = Convert.ToInt32(Result[0].Split(';')[1]);

            // Every line needs both separators and integer parts. Otherwise, parsing throws and
            // the rest of the file is not read.
            BuildingScript.AddBlock(Coordinates, Convert.ToInt32(Result[1]), false); // Use the parsed data
        }

        Reader.Close();
    }

    private void Start()
    {
        // Name must be set before Load runs. With no CurBase key, GetInt returns 0, which gives
        // "0.Save".
        Name = PlayerPrefs.GetInt("CurBase").ToString() + ".Save";

        // Auto load
        Load();
    }
}
