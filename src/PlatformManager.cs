/*
 * Finds the Platform under a world position by casting a ray straight down against only the
 * platform layer, returning null when nothing is hit.
 */
using UnityEngine;

public class PlatformManager
{
    public PlatformManager() { }

    public static Platform GetPlatformForPosition(Vector3 position)
    {
        Vector3 start = position;
        start.y += 100.0f;

        Ray platformFinderRay = new Ray(start, Vector3.down);

        RaycastHit hitInfo;
        int layerMask = 1 << LayerManager.LayerPlatform();
        // The ray starts 100 units above and runs 200 units, so it finds platforms from 100 above
        // to 100 below the position.
        if (Physics.Raycast(platformFinderRay, out hitInfo, 200.0f, layerMask))
        {
            Platform platform = hitInfo.collider.GetComponent<Platform>();

            return platform;
        }
        else
        {
            return null;
        }
    }
}
