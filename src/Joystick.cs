/*
 * Turns pointer drags on an on-screen stick into a signed speed, moveZ, and applies it to a camera
 * each frame. OnDrag moves the knob image inside the stick's rectangle and sets moveZ. Update
 * reads moveZ and, by the band (level-1)/2 of canvasUI.level, either orbits the camera around a
 * capsule or moves it between its start z and the capsule's z. OnPointerUp puts the knob back and
 * zeroes moveZ, which stops the motion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	// 背景圖
	[SerializeField]
	public Image imgMove;
	// 背景圖的初始位置
	private Vector3 v3imgMovePosition;
	// 拉伸控制器攝影機偏移量
	private float moveZ;

	[SerializeField]
	public CanvasUI canvasUI;

	void Start()
	{
		// 記錄背景圖的初始位置
		v3imgMovePosition = imgMove.transform.position;
	}

	void Update()
	{
		// At level 0 the camera is left alone. Integer division groups the other levels in pairs:
		// 1-2 orbit, 3-4 step with Translate, and 5-6 and 7-8 move along forward with clamping.
		if (canvasUI.level == 0)
		{
			return;
		}
		Camera camera = canvasUI.GetCamera();
		Vector3 v3cameraPosition = canvasUI.GetCameraPosition();
		CapsuleCollider cc = canvasUI.GetCapsuleCollider();
		// 攝影機繞目標旋轉
		if ((canvasUI.level-1) / 2 == 0)
		{
			if (moveZ > 0)
			{
				// Orbits at 30 degrees per second. The sign of moveZ picks the direction and its
				// size is ignored.
				camera.transform.RotateAround(cc.transform.position, Vector3.up, 30 * Time.deltaTime);
				camera.transform.LookAt(cc.transform.position);
			}
			else if (moveZ < 0)
			{
				camera.transform.RotateAround(cc.transform.position, Vector3.up, -30 * Time.deltaTime);
				camera.transform.LookAt(cc.transform.position);
			}
		}
		// 控制攝影機前進
		else if ((canvasUI.level - 1) / 2 == 1)
		{
			if (moveZ != 0)
			{
				if(moveZ < 0)
				{
					// Backward steps stop once the camera's z is below its start z, and forward
					// steps stop once it is past the capsule's z. Each step runs along the
					// joystick's right axis in the camera's local space, so it grows with moveZ.
					if(camera.transform.position.z < v3cameraPosition.z)
					{
						return;
					}
					camera.transform.Translate(-transform.right*moveZ);
				}
				else
				{
					if (camera.transform.position.z > cc.transform.position.z)
					{
						return;
					}
					camera.transform.Translate(-transform.right * moveZ);
				}
			}
		}
		// 控制攝影機前進
		else if ((canvasUI.level-1) / 2 == 2)
		{
			if(moveZ != 0)
			{
				// Moves in world space, then clamps. Below the start z the whole start position is
				// restored; past the capsule's z only z is pinned.
				camera.transform.Translate(transform.forward * moveZ,Space.World);
				if (camera.transform.position.z < v3cameraPosition.z)
				{
					camera.transform.position = v3cameraPosition;
				}
				else if (camera.transform.position.z > cc.transform.position.z)
				{
					camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, cc.transform.position.z);
				}
			}
		}
		// 控制攝影機前進
		else if ((canvasUI.level-1) / 2 == 3)
		{
			if (moveZ != 0)
			{
				camera.transform.Translate(transform.forward * moveZ, Space.World);
				if (camera.transform.position.z < v3cameraPosition.z)
				{
					camera.transform.position = v3cameraPosition;
				}
				else if (camera.transform.position.z > cc.transform.position.z)
				{
					camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, cc.transform.position.z);
				}
			}
		}
		
	}

	// 拖曳
	public void OnDrag(PointerEventData eventData)
	{
		RectTransform rect = GetComponent<RectTransform>();
		Vector2 localPos;
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, null, out localPos))
		{
			return;
		}
		// 更新背景圖的位置，上下
		if ((canvasUI.level-1) / 2 == 3)
		{
			float v3y = rect.transform.position.y + localPos.y;
			if (localPos.y > 0)
			{
				if (v3y > rect.transform.position.y + rect.rect.height / 2)
				{
					v3y = rect.transform.position.y + rect.rect.height / 2;
				}
				// Speed ramps per drag event: the first upward event sets 1 and each later one
				// adds 0.03, reaching the cap of 5 after about 134 events. Reversing direction
				// restarts at -1.
				if (moveZ > 0)
				{
					moveZ += 0.03f;
					if (moveZ >= 5)
					{
						moveZ = 5;
					}
				}
				else
				{
					moveZ = 1;
				}
			}
			else
			{
				if (v3y < rect.transform.position.y - rect.rect.height / 2)
				{
					v3y = rect.transform.position.y - rect.rect.height / 2;
				}
				if (moveZ < 0)
				{
					moveZ -= 0.03f;
					if (moveZ <= -5)
					{
						moveZ = -5;
					}
				}
				else
				{
					moveZ = -1;
				}
			}
			imgMove.transform.position = new Vector3(imgMove.transform.position.x, v3y, imgMove.transform.position.z);
		}
		// 左右
		else
		{
			// Horizontal bands invert the sign: dragging right gives negative moveZ and dragging
			// left gives positive, with the same ramp.
			float v3x = rect.transform.position.x + localPos.x;
			if (localPos.x > 0)
			{
				if (v3x > rect.transform.position.x + rect.rect.width / 2)
				{
					v3x = rect.transform.position.x + rect.rect.width / 2;
				}
				if (moveZ < 0)
				{
					moveZ -= 0.03f;
					if (moveZ <= -5)
					{
						moveZ = -5;
					}
				}
				else
				{
					moveZ = -1;
				}
			}
			else
			{
				if (v3x < rect.transform.position.x - rect.rect.width / 2)
				{
					v3x = rect.transform.position.x - rect.rect.width / 2;
				}
				if (moveZ > 0)
				{
					moveZ += 0.03f;
					if (moveZ >= 5)
					{
						moveZ = 5;
					}
				}
				else
				{
					moveZ = 1;
				}
			}
			imgMove.transform.position = new Vector3(v3x, imgMove.transform.position.y, imgMove.transform.position.z);
		}

	}

	// 按下
	public void OnPointerDown(PointerEventData eventData)
	{

		Vector2 localPos;
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, null, out localPos))
		{
			return;
		}

	}

	// 放開
	public void OnPointerUp(PointerEventData eventData)
	{
		// 背景圖回復到初始位置
		imgMove.transform.position = v3imgMovePosition;
		// Zero stops camera motion in Update and makes the next drag start again from 1 or -1.
		moveZ = 0;
	}

}
