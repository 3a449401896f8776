using UnityEngine;

/// <summary>
/// Reads the OUYA controller once a frame: the left stick's axes (up and right positive), and for the
/// O, A, U and L1 buttons whether they went down or came up in this frame.
/// </summary>
public class InputHandlerPattern
{
	public InputHandlerPattern()
	{
	}

	public float x_Axis_LeftStick { get; set; }
	public float y_Axis_LeftStick { get; set; }
	public bool up_O { get; set; }
	public bool up_U { get; set; }
	public bool up_A { get; set; }
	public bool down_O { get; set; }
	public bool down_LB { get; set; }

	public void Start()
	{
		x_Axis_LeftStick = 0f;
		y_Axis_LeftStick = 0f;
		up_O = up_U = up_A = down_O = down_LB = false;
	}

	public void Update()
	{
		x_Axis_LeftStick = Input.GetAxis("Horizontal");
		y_Axis_LeftStick = Input.GetAxis("Vertical");
		down_O = Input.GetKeyDown(KeyCode.JoystickButton0);
		down_LB = Input.GetKeyDown(KeyCode.JoystickButton4);
		up_O = Input.GetKeyUp(KeyCode.JoystickButton0);
		up_A = Input.GetKeyUp(KeyCode.JoystickButton1);
		up_U = Input.GetKeyUp(KeyCode.JoystickButton2);
	}
}
