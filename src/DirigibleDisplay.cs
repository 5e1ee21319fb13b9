/*
 * Shows a dirigible at a random heading and spins it around its local Y axis, with the speed
 * scaled by scrTimeKeeper's delta time. Showing and hiding switch the whole object on and off.
 */
using UnityEngine;

public class DirigibleDisplay : MonoBehaviour
{
    public float m_RotationSpeed = 1.0f;

    public void ShowDirigible()
    {
        Vector3 rotation = transform.localEulerAngles;

        rotation.y = UnityEngine.Random.Range(0, 360.0f);

        transform.localEulerAngles = rotation;

        gameObject.SetActive(true);
    }

    public void HideDirigible()
    {
        gameObject.SetActive(false);
    }

    void Update ()
    {
        transform.Rotate(0.0f, m_RotationSpeed * scrTimeKeeper.Instance.f_deltaTime, 0.0f);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
