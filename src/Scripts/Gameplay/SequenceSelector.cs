/*
 * Drives an Animator's VelocityX and VelocityY floats from a direction vector, applying the
 * serialized direction at Start. The Look methods pass unit vectors; for example, LookLeft sets
 * (-1, 0).
 */
using UnityEngine;

public class SequenceSelector : MonoBehaviour
{

    [SerializeField] Vector2 direction;
    // Start is called before the first frame update
    private void Start()
    {
        SetDirection(direction);
    }

    public void SetDirection(Vector2 direction)
    {
        GetComponent<Animator>().SetFloat("VelocityX", direction.x);
        GetComponent<Animator>().SetFloat("VelocityY", direction.y);
    }

    public void LookLeft()
    {
        SetDirection(Vector2.left);
    }

    public void LookRight()
    {
        SetDirection(Vector2.right);
    }

    public void LookDown()
    {
        SetDirection(Vector2.down);
    }

}
