/*
 * Starts a new CheckInput coroutine every frame, turning mouse input in the editor or single-touch
 * input on a device into block placement through BaseBuildingScript. The same coroutine handles
 * camera panning and zooming, then clamps the camera's position and orthographic size to the
 * inspector limits. Placement shows a preview while pressed and adds the block on release. It then
 * waits a frame, runs AutoConnect if the connection checks fail, and refreshes the structure
 * points text against ProgressionScript.SP. PanningMode switches the pointer from placing blocks
 * to panning. Because placement pauses across frames, several CheckInput runs can overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/* 

    Goal: MANAGES ALL THE INPUTS

*/

public class InputScript : MonoBehaviour
{
    public BaseBuildingScript BuildingScript;
    public int ChosenType;

    public bool PanningMode;
    public float PanSensitivity;

    /// <summary>
    /// Vector3.zero means no pan drag is in progress, so the first frame of a drag only records the
    /// position.
    /// </summary>
    private Vector3 LastInputPos = new Vector3(0, 0, 0);

    // Camera boundaries
    public Vector2 CameraXLimit;
    /// <summary>
    /// In each limit vector, x is the lower bound and y the upper bound for the clamp at the end of
    /// CheckInput.
    /// </summary>
    public Vector2 CameraYLimit;
    public Vector2 CameraSizeLimit;

    /// <summary>
    /// Set at the end of each touch pass and read on the next frame. Placement and panning
    /// therefore use the previous frame's UI state, so a touch resting on UI neither places nor
    /// pans.
    /// </summary>
    private bool IsLastOverUI;

    /// <summary>
    /// A value of 0 means no pinch baseline exists yet. It is cleared whenever the touch count is
    /// not exactly two.
    /// </summary>
    private float LastPinchDistance;

    public float ZoomSensitivity;

    public Text StructureDisplay;


    private void Start()
    {
        // Shows the current structure points against the SP value from ProgressionScript; the same
        // text is rebuilt after each placement.
        StructureDisplay.text = BuildingScript.TotalStructurePoints + "/" + FindObjectOfType<ProgressionScript>().SP;
    }

    // Update is called once per frame
    void Update()
    {
        // Started fresh each frame rather than looped. A run paused at one of its yields finishes
        // in a later frame alongside newer runs.
        StartCoroutine(CheckInput());
    }

    IEnumerator CheckInput()
    {
        // Check what platform we are by getting where the game was compiled
        if (Application.isEditor)
        {
            // A held button over empty space shows the preview at the pointer's world point; any
            // other state removes the preview.
            if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject() && PanningMode == false)
            {
                // ShowBlock
                BuildingScript.ShowBlock(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType);
            }
            else
            {
                BuildingScript.DeletePreviewBlock();
            }
            if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject() && PanningMode == false)
            {                
                if (ChosenType == 0)
                {
                    FindObjectOfType<CustomAudioManager>().SpawnAudio(1);
                }
                else
                {
                    FindObjectOfType<CustomAudioManager>().SpawnAudio(0);
                }

                BuildingScript.AddBlock(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType, true);

                // Wait one frame to allow the block to connect itself
                yield return 0;

                // When the connection check fails, this run waits for AutoConnect to finish before
                // the ammo check starts.
                if (!BuildingScript.CheckConnection())
                {
                    yield return StartCoroutine(BuildingScript.AutoConnect(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType));
                }

                // Try to connect ammo system on its own
                if (!BuildingScript.CheckAmmoConnection() && FindObjectOfType<BlockTypesScript>().BlockTypes[ChosenType].GetComponent<AmmoSystem>() != null)
                {
                    // Runs only when the chosen block's prefab has an AmmoSystem. This AutoConnect
                    // is not waited on, so the text update below can run before it ends.
                    StartCoroutine(BuildingScript.AutoConnect(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType));
                }

                StructureDisplay.text = BuildingScript.TotalStructurePoints + "/" + FindObjectOfType<ProgressionScript>().SP;
            }

            // Panning support
            if (PanningMode && Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                // The first pan frame only stores the pointer, so the camera does not jump by the
                // distance from an old position.
                if (LastInputPos == Vector3.zero)
                {
                    LastInputPos = Input.mousePosition;
                }
                else
                {
                    Vector3 PanPos = Camera.main.transform.position;
                    Vector3 CurPos = Input.mousePosition;

                    // The camera moves against the drag. Dragging 10 pixels right with
                    // PanSensitivity 2 at 60 fps moves it about 0.33 units left. Z is then forced
                    // to -100.
                    PanPos -= (CurPos - LastInputPos) * PanSensitivity * Time.deltaTime;
                    PanPos.z = -100;

                    Camera.main.transform.position = PanPos;
                    LastInputPos = Input.mousePosition;
                }
            }

            if (PanningMode && Input.GetMouseButtonUp(0))
            {
                LastInputPos = Vector3.zero;
            }

            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // A positive scroll value lowers the orthographic size, which zooms in. The clamp
                // at the end keeps the size within CameraSizeLimit.
                Camera.main.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * ZoomSensitivity * 100 * Time.deltaTime;
            }

            if (Input.GetKeyDown("c"))
            {
                // The c and m keys run the two checks alone, and their return values are ignored.
                BuildingScript.CheckConnection();
            }
            if (Input.GetKeyDown("m"))
            {
                BuildingScript.CheckAmmoConnection();
            }
        }
        else
        {
            // Perform a check while the touch is still on the screen, but we only want to find the SPACE where we touch the screen
            if (Input.touchCount == 1 && Input.GetTouch(0).phase != TouchPhase.Ended && !IsLastOverUI && !PanningMode)
            {
                // ShowBlock
                BuildingScript.ShowBlock(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType);
            }
            else
            {
                // DeletePreviewBlock
                BuildingScript.DeletePreviewBlock();
            }

            // Only when our finger has been lifted off the screen we check what type of block we actually want to place there
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && !IsLastOverUI && !PanningMode)
            {
                
                if (ChosenType == 0)
                {
                    FindObjectOfType<CustomAudioManager>().SpawnAudio(1);
                }
                else
                {
                    FindObjectOfType<CustomAudioManager>().SpawnAudio(0);
                }

                // The block is placed at the touch's own position. The preview above and the
                // AutoConnect calls below use Input.mousePosition instead.
                BuildingScript.AddBlock(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), ChosenType, true);

                // Wait one frame to allow the block to connect itself
                yield return 0;

                // Auto connect a frame or two after it has spawned (To give it a chance)
                if (!BuildingScript.CheckConnection())
                {
                    yield return StartCoroutine(BuildingScript.AutoConnect(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType));
                }

                // Try to connect ammo system on its own
                if (!BuildingScript.CheckAmmoConnection() && FindObjectOfType<BlockTypesScript>().BlockTypes[ChosenType].GetComponent<AmmoSystem>() != null)
                {
                    StartCoroutine(BuildingScript.AutoConnect(Camera.main.ScreenToWorldPoint(Input.mousePosition), ChosenType));
                }

                StructureDisplay.text = BuildingScript.TotalStructurePoints + "/" + FindObjectOfType<ProgressionScript>().SP;
            }

            // Panning Support
            if (Input.touchCount == 1 && PanningMode)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved && !IsLastOverUI)
                {
                    if (LastInputPos == Vector3.zero)
                    {
                        LastInputPos = Input.GetTouch(0).position;
                    }
                    else
                    {
                        Vector3 PanPos = Camera.main.transform.position;
                        Vector3 CurPos = Input.GetTouch(0).position;

                        // Touch panning uses a third of PanSensitivity, with the same sign and
                        // fixed Z as mouse panning.
                        PanPos -= (CurPos - LastInputPos) * PanSensitivity / 3 * Time.deltaTime;
                        PanPos.z = -100;

                        Camera.main.transform.position = PanPos;
                        LastInputPos = Input.GetTouch(0).position;
                    }
                }
            }

            if (Input.touchCount == 1 && PanningMode)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    LastInputPos = Vector3.zero;
                }
            }

            // Zooming support
            if (Input.touchCount == 2)
            {
                // The first frame of a two-finger touch only records the finger spacing.
                if (LastPinchDistance == 0)
                {
                    LastPinchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                }
                else
                {
                    // Spreading the fingers lowers the size, which zooms in. A 30-pixel spread at
                    // 60 fps with ZoomSensitivity 4 lowers it by 1.
                    Camera.main.orthographicSize -= (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) - LastPinchDistance) * Time.deltaTime * (ZoomSensitivity / 2);
                    LastPinchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                }
            }
            else
            {
                LastPinchDistance = 0;
            }

            // IsLastOverUI
            if (Input.touchCount == 1 && EventSystem.current.IsPointerOverGameObject(0))
            {
                // Only single touches are tested, so a two-finger touch always leaves this false.
                IsLastOverUI = true;
            }
            else
            {
                IsLastOverUI = false;
            }
        }

        // Handle boundaries
        float CamXPos = Camera.main.transform.position.x;
        float CamYPos = Camera.main.transform.position.y;
        float CamSize = Camera.main.orthographicSize;

        // Each axis and the size are clamped separately; with CameraXLimit (-5, 5), an X of 7
        // becomes 5. The clamp runs after both input branches, so it covers every way the camera
        // moved this frame.
        if (CamXPos < CameraXLimit.x)
        {
            CamXPos = CameraXLimit.x;
        }
        else if (CamXPos > CameraXLimit.y)
        {
            CamXPos = CameraXLimit.y;
        }
        if (CamYPos < CameraYLimit.x)
        {
            CamYPos = CameraYLimit.x;
        }
        else if (CamYPos > CameraYLimit.y)
        {
            CamYPos = CameraYLimit.y;
        }
        if (CamSize < CameraSizeLimit.x)
        {
            CamSize = CameraSizeLimit.x;
        }
        else if (CamSize > CameraSizeLimit.y)
        {
            CamSize = CameraSizeLimit.y;
        }

        // Z is copied from the camera, so the -100 set by panning is kept.
        Vector3 FinalPos = new Vector3(CamXPos, CamYPos, Camera.main.transform.position.z);

        Camera.main.transform.position = FinalPos;
        Camera.main.orthographicSize = CamSize;
    }

    public void PanToggle()
    {
        // Flips PanningMode. While it is true, the pointer pans the camera and never places
        // blocks.
        if (PanningMode)
        {
            PanningMode = false;
        }
        else
        {
            PanningMode = true;
        }       
    }

    /// <summary>
    /// Calling this method directly runs none of its body; it works only when passed to
    /// StartCoroutine.
    /// </summary>
    public IEnumerator BackToMainMenu()
    {
        // Wait till the end of the draw call, this will make sure we have an fully fadeout while leaving the scene
        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene("MenuScene");
    }
}
