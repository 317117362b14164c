/*
 * Reads player input each frame and turns it into enemy targeting, turret fire and camera movement
 * for a 2D orthographic view. PlayerInput runs from Update and takes one of two branches: mouse
 * and keyboard inside the Unity editor, touch everywhere else. Both branches keep a target enemy,
 * auto-picking the one nearest the base core when none is set or its health is gone, and let a
 * click or tap outside panning mode pick another. They then make BuildingScript's turrets aim and
 * fire at the target. PanningMode, flipped by PanToggle, switches the pointer between selecting
 * enemies and dragging the camera, and camera position and size are clamped after either branch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameInputScript : MonoBehaviour {

	/// <summary>
	/// Pointer position from the previous drag frame. Vector3.zero means no drag is in progress, so
	/// the next drag frame only records a position instead of moving the camera.
	/// </summary>
	private Vector3 LastInputPos = new Vector3 (0, 0, 0);
	public PlayerBaseScript BuildingScript;
	public bool PanningMode;
	public float PanSensitivity;
	public Vector2 CameraXLimit;
	public Vector2 CameraYLimit;
	public Vector2 CameraSizeLimit;
	/// <summary>
	/// Per-axis amount the pan limits widen for each unit the camera is zoomed in below StartSize;
	/// see the clamp at the end of PlayerInput.
	/// </summary>
	public Vector2 PanSizeComprehent;
	private float StartSize;
	private bool IsLastOverUI;
	/// <summary>
	/// Finger distance on the previous two-touch frame; 0 means a pinch has just begun.
	/// </summary>
	private float LastPinchDistance;
	public float ZoomSensitivity;
	private EnemyAIScript TargetEnemy;
	public Transform EnemySelecter;
	public LayerMask EnemySelectMask;
	public GameObject EnemyMarker;

	// Use this for initialization
	void Start () {
		// The starting zoom is the reference the pan limits are widened or narrowed from.
		StartSize = Camera.main.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {
		PlayerInput ();
	}

	void PlayerInput(){
	
		if(Application.isEditor){
			EnemyAIScript[] Enemies = FindObjectsOfType<EnemyAIScript>();

			if(Enemies.Length > 0 ){
				// Retargets only when there is no target or the current one has no health left, so
				// a picked enemy stays the target until it dies.
				if(TargetEnemy == null || TargetEnemy.Health <= 0.0f){
					int ClosestOne = 0;
					float ClosestDistance = 0.0f;
					// Seeds the search with the first enemy's distance. The loop replaces it only
					// on a strictly smaller distance, so ties keep the earlier index; distance is
					// measured in 2D, ignoring z.
					ClosestDistance = Vector2.Distance(BuildingScript.Core.transform.position,Enemies[0].transform.position);
					for(int i = 0; i < Enemies.Length;i++){

						if(Vector2.Distance(BuildingScript.Core.transform.position,Enemies[i].transform.position) < ClosestDistance){
							ClosestOne = i;
							ClosestDistance = Vector2.Distance(BuildingScript.Core.transform.position,Enemies[i].transform.position);
						}
					
					}
					TargetEnemy = Enemies[ClosestOne];
				}
			}
			// A click selects only on mouse release, outside panning mode, and when the pointer is
			// not over a UI element.
			if(!PanningMode && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonUp(0)){
				
				
				// Casts a line from EnemySelecter to the clicked world point, and the first
				// collider on EnemySelectMask becomes the target. If that object has no
				// EnemyAIScript, TargetEnemy becomes null and the nearest enemy is picked on the
				// next frame.
				RaycastHit2D TargetEnemies = Physics2D.Linecast(EnemySelecter.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), EnemySelectMask);
				
				if(TargetEnemies){
					TargetEnemy = TargetEnemies.transform.gameObject.GetComponent<EnemyAIScript>();
					FindObjectOfType<CustomAudioManager>().SpawnAudio(FindObjectOfType<CustomAudioManager>().UIAudioID);
				}
				
			}

			// While a target exists, the turrets aim and fire on every frame and the marker
			// follows the target.
			if(TargetEnemy != null){
				if(!EnemyMarker.activeInHierarchy){
					EnemyMarker.SetActive(true);
				}
				EnemyMarker.transform.position = TargetEnemy.transform.position;
				BuildingScript.TurretsAiming(TargetEnemy.transform.position);
				BuildingScript.TurretsShoot();

			}else{
				if(EnemyMarker.activeInHierarchy){
					EnemyMarker.SetActive(false);
				}
			}
			
			
			if(PanningMode && Input.GetMouseButton(0)){
				if(Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject()){
					if(LastInputPos == Vector3.zero){
						LastInputPos = Input.mousePosition;
					}else{
						Vector3 CameraPos = Camera.main.transform.position;
						Vector3 InputPos = Input.mousePosition;
						
						// The camera moves opposite the drag, by the screen-pixel delta scaled by
						// PanSensitivity and frame time.
						CameraPos -= (InputPos - LastInputPos)*PanSensitivity*Time.deltaTime;
						
						// Depth is pinned to -100 on every pan step.
						CameraPos.z = -100;
						Camera.main.transform.position = CameraPos;
						
						LastInputPos = Input.mousePosition;
					}
				}
			}
			if(PanningMode && Input.GetMouseButtonUp(0)){
				LastInputPos = Vector3.zero;
			}
			
			
			
			// A positive scroll value shrinks orthographicSize, which zooms in; the size is
			// clamped at the end of the method.
			if(Input.GetAxis("Mouse ScrollWheel") != 0){
				
				Camera.main.orthographicSize -= Input.GetAxis("Mouse ScrollWheel")*ZoomSensitivity*100*Time.deltaTime;
			}
			
			// Each enemy found this frame shows its marker while selecting and hides it while
			// panning.
			if(!PanningMode){
				foreach(EnemyAIScript EachEnemy in Enemies){
					if(EachEnemy != null){
						EachEnemy.Marker.SetActive(true);
					}
				}
			}else{
				foreach(EnemyAIScript EachEnemy in Enemies){
					if(EachEnemy != null){
						EachEnemy.Marker.SetActive(false);
					}
				}
			}

			if (Input.GetKeyDown("c")) {
				BuildingScript.CheckConnection();
			} 
			
			if (Input.GetKeyDown("m")) {
				BuildingScript.CheckAmmoConnection();
			}
		}else{
			EnemyAIScript[] Enemies = FindObjectsOfType<EnemyAIScript>();
			
			if(Enemies.Length > 0 ){
				if(TargetEnemy == null || TargetEnemy.Health <= 0.0f){
					int ClosestOne = 0;
					float ClosestDistance = 0.0f;
					ClosestDistance = Vector2.Distance(BuildingScript.Core.transform.position,Enemies[0].transform.position);
					for(int i = 0; i < Enemies.Length;i++){
						
						if(Vector2.Distance(BuildingScript.Core.transform.position,Enemies[i].transform.position) < ClosestDistance){
							ClosestOne = i;
							ClosestDistance = Vector2.Distance(BuildingScript.Core.transform.position,Enemies[i].transform.position);
						}
						
					}
					TargetEnemy = Enemies[ClosestOne];
				}
			}


			// IsLastOverUI is the value set at the end of the previous frame, so a touch that was
			// over UI last frame does not select; the first frame of a touch is checked directly.
			if(!PanningMode && !IsLastOverUI && Input.touchCount == 1 && !EventSystem.current.IsPointerOverGameObject(0)){


				// This cast runs on every frame with exactly one touch, not only on release, so a
				// held finger keeps reselecting.
				RaycastHit2D TargetEnemies = Physics2D.Linecast(EnemySelecter.position, Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), EnemySelectMask);
			
				if(TargetEnemies){
					TargetEnemy = TargetEnemies.transform.gameObject.GetComponent<EnemyAIScript>();
					FindObjectOfType<CustomAudioManager>().SpawnAudio(FindObjectOfType<CustomAudioManager>().UIAudioID);
				}

			}

			if(TargetEnemy != null){
				if(!EnemyMarker.activeInHierarchy){
					EnemyMarker.SetActive(true);
				}
				EnemyMarker.transform.position = TargetEnemy.transform.position;
				BuildingScript.TurretsAiming(TargetEnemy.transform.position);
				BuildingScript.TurretsShoot();

			}else{
				if(EnemyMarker.activeInHierarchy){
					EnemyMarker.SetActive(false);
				}
			}


			// Touch panning uses a third of PanSensitivity, and the first Moved frame only records
			// the position.
			if(Input.touchCount == 1 && PanningMode){
				if(Input.GetTouch(0).phase == TouchPhase.Moved && !IsLastOverUI){
					if(LastInputPos == Vector3.zero){
						LastInputPos = Input.GetTouch(0).position;
					}else{
						Vector3 CameraPos = Camera.main.transform.position;
						Vector3 InputPos = Input.GetTouch(0).position;
						
						CameraPos -= (InputPos - LastInputPos)*(PanSensitivity/3)*Time.deltaTime;
						
						CameraPos.z = -100;
						Camera.main.transform.position = CameraPos;
						
						LastInputPos = Input.GetTouch(0).position;
					}
				}
			}
			if(Input.touchCount == 1 && PanningMode ){
				// Lifting the finger clears the drag start, so the next drag does not jump from
				// the old position.
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					LastInputPos = Vector3.zero;
				}
			}
			// Pinch zoom, where spreading the fingers shrinks the size. Example: distance goes
			// from 200 to 260 pixels with deltaTime 0.02 and ZoomSensitivity 4, so the size drops
			// by 60 × 0.02 × 2 = 2.4.
			if(Input.touchCount == 2){
				if(LastPinchDistance == 0){
					LastPinchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				}else{
					Camera.main.orthographicSize -= (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) - LastPinchDistance)*Time.deltaTime*(ZoomSensitivity/2);
					
					LastPinchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				}
			}else{
				// Any touch count other than two resets the distance, so the next pinch starts
				// fresh.
				LastPinchDistance = 0;
			}
			
			if(!PanningMode){
				foreach(EnemyAIScript EachEnemy in Enemies){
					if(EachEnemy != null){
						EachEnemy.Marker.SetActive(true);
					}
				}
			}else{
				foreach(EnemyAIScript EachEnemy in Enemies){
					if(EachEnemy != null){
						EachEnemy.Marker.SetActive(false);
					}
				}
			}

		
			// Stored for the next frame's selection and pan checks.
			if(Input.touchCount == 1 && EventSystem.current.IsPointerOverGameObject(0)){
					IsLastOverUI = true;
			}else{
				IsLastOverUI = false;
			}
		}




		//Camera Constrain
		float PosX = Camera.main.transform.position.x;
		float PosY = Camera.main.transform.position.y;
		float CameraSize = Camera.main.orthographicSize;

		// Pan limits widen as the camera zooms in below StartSize and narrow when it zooms out
		// past it. Example: CameraXLimit (-10, 10), PanSizeComprehent.x 2, StartSize 5 and size 3
		// keep x within -14 to 14. These bounds use the size as it is before the size clamp below.
		if(PosX < CameraXLimit.x - PanSizeComprehent.x*(StartSize - Camera.main.orthographicSize)){
			PosX = CameraXLimit.x - PanSizeComprehent.x*(StartSize - Camera.main.orthographicSize);
		}else if(PosX > CameraXLimit.y + PanSizeComprehent.x*(StartSize - Camera.main.orthographicSize)){
			PosX = CameraXLimit.y + PanSizeComprehent.x*(StartSize - Camera.main.orthographicSize);
		} 

		if(PosY < CameraYLimit.x - PanSizeComprehent.y*(StartSize - Camera.main.orthographicSize)){
			PosY = CameraYLimit.x - PanSizeComprehent.y*(StartSize - Camera.main.orthographicSize);
		}else if(PosY > CameraYLimit.y + PanSizeComprehent.y*(StartSize - Camera.main.orthographicSize)){
			PosY = CameraYLimit.y +  PanSizeComprehent.y*(StartSize - Camera.main.orthographicSize);
		} 

		// Size is clamped to the CameraSizeLimit range after the position checks, and both values
		// are written back together.
		if(CameraSize < CameraSizeLimit.x){
			CameraSize = CameraSizeLimit.x;
		}else if(CameraSize > CameraSizeLimit.y){
			CameraSize = CameraSizeLimit.y;
		}


		// The current z is kept.
		Vector3 NewCamPos = new Vector3(PosX,PosY,Camera.main.transform.position.z);





		Camera.main.transform.position = NewCamPos;
		Camera.main.orthographicSize = CameraSize;

	}

	/// <summary>
	/// Flips between selecting enemies and dragging the camera.
	/// </summary>
	public void PanToggle(){
		if(PanningMode){
			PanningMode = false;
		}else{
			PanningMode = true;
		}
	}
}
