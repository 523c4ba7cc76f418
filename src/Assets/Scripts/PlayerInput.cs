/*
 * Holds one character's input values, rewritten each frame from three modes. Later checks override
 * earlier ones: standing zeroes the input, active reads the keyboard, and kneeling forces held
 * jump and left input, so the character keeps charging wherever it can jump.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public bool isStanding;
    public bool isActive;
    public bool isKneeling;

    public float inputHorizontal;
    public bool inputSpace;
    public bool inputSpaceEnd;

    void Update()
    {
        if (isStanding) {
            inputHorizontal = 0;
            inputSpace = false;
            inputSpaceEnd = false;
        }

        if (isActive) {
            inputHorizontal = Input.GetAxisRaw("Horizontal");
            inputSpace = Input.GetKey(KeyCode.Space);
            inputSpaceEnd = Input.GetKeyUp(KeyCode.Space);
        }

        if (isKneeling) {
            inputHorizontal = -1;
            inputSpace = true;
            inputSpaceEnd = false;
        }
    }
}
