/*
 * Loads movement paths made of oriented planes from binary data into a MovementPath, and can
 * splice several paths into one and write the result back out as bytes. Each plane has a center, a
 * pair of local/world rotations, X and Y radii, a distance along the path and a percentage of the
 * path. At run time, InitPathData and UpdatePathData follow a point along the path by projecting
 * it onto the segments between neighbouring plane centers. CalculatePathPlaneAtPathPercentage and
 * CalculatePathPlaneAtDistance walk the plane array from a starting index, and InterpolatePlane
 * blends the two neighbouring planes. The clamp and collide helpers move a point into a plane's
 * local frame, test it against scaled radii and map any clamped result back to world space.
 */
using UnityEngine;
using System;
using System.IO;

public class LevelPathManager
{
    /// <summary>
    /// Lower threshold, as a fraction of the current segment, below which UpdatePathData considers
    /// stepping back to the previous segment; the matching upper threshold is the literal 0.9.
    /// </summary>
    private const float PATH_CHECK_NEXT_ITEM_EPSILON = 0.1f;


    //Path components
    public MovementPath levelPath;

    /// <summary>
    /// A null asset leaves levelPath as an empty, cleared path instead of reading anything. scaley
    /// and reverse are passed straight to MovementPath.Read.
    /// </summary>
    public LevelPathManager(TextAsset pathText, float scaley, bool reverse)
    {
        levelPath = new MovementPath();
        levelPath.Clear();
        if (pathText == null) return;
        // Closing the reader at the end also closes this MemoryStream.
        MemoryStream stream = new MemoryStream(pathText.bytes);
        BinaryReader reader = new BinaryReader(stream);

        levelPath.Read(reader, scaley, reverse);
        reader.Close();
    }

    /// <summary>
    /// Same as the TextAsset constructor, but it reads from a raw byte array and has no null early
    /// return.
    /// </summary>
    public LevelPathManager(byte[] path, float scaley, bool reverse)
    {
        levelPath = new MovementPath();
        levelPath.Clear();
        MemoryStream stream = new MemoryStream(path);
        BinaryReader reader = new BinaryReader(stream);

        levelPath.Read(reader,scaley,reverse);
        reader.Close();
    }

    /// <summary>
    /// The values are bit flags, so the collide methods can OR several sides together and return
    /// the result as a uint.
    /// </summary>
    public enum CollidingPlane
    {
        None = 0x00,
        Left = 0x01,
        Right = 0x02,
        Up = 0x04,
        Down = 0x08
    }

    /// <summary>
    /// Local up axis that the clamp methods rotate into world space to get the reference normal for
    /// the rotation they output.
    /// </summary>
    private static Vector3 cachedUpVector = Vector3.up;

    /// <summary>
    /// Builds a single path from several path assets: each one is loaded at scale 1 and not
    /// reversed, its planes are moved by the matching offset, and the pieces are chained onto the
    /// first. The result is written to bytes. It returns null, after logging, when the two arrays
    /// differ in length or when writing throws.
    /// </summary>
    public static byte[] CombinePaths(TextAsset[] pathTexts, Vector3[] offsets)
    {
        if (pathTexts.Length != offsets.Length)
        {
            Debug.Log("pathTexts length and offsets length are not the same");
            return null;
        }
        LevelPathManager[] pathManagers = new LevelPathManager[pathTexts.Length];
        for (int i = 0; i < pathTexts.Length; i++)
        {
            pathManagers[i] = new LevelPathManager(pathTexts[i], 1f, false);
            for (int j = 0; j < pathManagers[i].levelPath.pathPoints.Length; j++)
            {
                // Every plane center of piece i is shifted by offsets[i], so the pieces can be
                // placed end to end in world space before they are joined.
                pathManagers[i].levelPath.pathPoints[j].pathPlane.planeCenter +=offsets[i];
            }
        }
        // The first manager becomes the result, and Append replaces its pathPoints array each
        // time; the other managers only supply planes.
        LevelPathManager combinedPath = pathManagers[0];
        for (int i = 1; i < pathManagers.Length; i++)
        {
            combinedPath.Append(pathManagers[i]);
        }
        // Append copies planes but does not change distances or percentages, so both are rebuilt
        // here for the joined path, distances first and then percentages. CheckFirstAndFinalPlanes
        // only logs when the ends do not meet.
        combinedPath.levelPath.RecalculatePlaneDistances();
        combinedPath.levelPath.UpdatePathPercentages();
        combinedPath.CheckFirstAndFinalPlanes();
        //Write the file
        MemoryStream stream = new MemoryStream();
        byte[] outputData = null;
        try
        {
            // writer.Close also closes the MemoryStream, and ToArray still works on a closed
            // MemoryStream, so the bytes are copied out after closing.
            BinaryWriter writer = new BinaryWriter(stream);

            
            combinedPath.levelPath.Write(writer);
            writer.Close();
            
            outputData = stream.ToArray();
            stream.Close();
        }
        catch (Exception e)
        {
            stream.Close();
            Debug.Log("Exception " + e.ToString());
            outputData = null;
        }
        return outputData;

    }

    /// <summary>
    /// Same as the other overload, but it uses the first nb entries of both arrays without
    /// comparing their lengths. It also fills percentageblock[0..nb-1] with each piece's share of
    /// the combined length, so percentageblock must hold at least nb entries.
    /// </summary>
    public static byte[] CombinePaths(TextAsset[] pathTexts, Vector3[] offsets, int nb, ref float[] percentageblock)
    {
        LevelPathManager[] pathManagers = new LevelPathManager[nb];
        for (int i = 0; i < nb; i++)
        {
            pathManagers[i] = new LevelPathManager(pathTexts[i], 1f, false);
            // Each piece's own length is stored here as it was read. It is divided by the combined
            // total further down.
            percentageblock[i] = pathManagers[i].GetTotalPathLength();
            for (int j = 0; j < pathManagers[i].levelPath.pathPoints.Length; j++)
            {
                pathManagers[i].levelPath.pathPoints[j].pathPlane.planeCenter +=offsets[i] ;
            }
        }
        LevelPathManager combinedPath = pathManagers[0];
        for (int i = 1; i < pathManagers.Length; i++)
        {
            combinedPath.Append(pathManagers[i]);
        }
        combinedPath.levelPath.RecalculatePlaneDistances();
        combinedPath.levelPath.UpdatePathPercentages();
        combinedPath.CheckFirstAndFinalPlanes();

        // For example, pieces of length 30 and 70 with a combined total of 100 give
        // percentageblock values of 0.3 and 0.7.
        float total = combinedPath.GetTotalPathLength();
        for (int i = 0; i < nb; i++)
        {
            percentageblock[i] /= total;
        }
        //Write the file
        MemoryStream stream = new MemoryStream();
        byte[] outputData = null;
        try
        {
            BinaryWriter writer = new BinaryWriter(stream);


            combinedPath.levelPath.Write(writer);
            writer.Close();

            outputData = stream.ToArray();
            stream.Close();
        }
        catch (Exception e)
        {
            stream.Close();
            Debug.Log("Exception " + e.ToString());
            outputData = null;
        }
        return outputData;

    }

    /// <summary>
    /// Joins another path onto the end of this one. Both paths need at least one plane. A gap
    /// larger than 1 unit between this path's last center and the other path's first center is only
    /// logged, and the join still goes ahead.
    /// </summary>
    public void Append(LevelPathManager appendPathManager)
    {
        Vector3 lastPosition = levelPath.pathPoints[levelPath.pathPoints.Length - 1].pathPlane.planeCenter;
        Vector3 firstPosition = appendPathManager.levelPath.pathPoints[0].pathPlane.planeCenter;
        float dist = Vector3.Distance(lastPosition, firstPosition);
        if (dist > 1f)
        {
            Debug.Log("path components may not properly connect because concatenating paths is > 1");
            Debug.Log("old final pos = " + lastPosition + " new fist pos = " + firstPosition);
        }

        MovementPathData[] originalPlanes = levelPath.pathPoints;
        MovementPathData[] appendPlanes = appendPathManager.levelPath.pathPoints;
        //we replace the first plane of the incoming path with the final plane of the existing path
        //no blend between them, though this should hopefully be a smooth transition, everything was modeled to connect.
        //if you need to connect smaller and larger radius planes, we recommend just adding a plane in between the two paths to handle the transition.
        levelPath.numPathPoints = originalPlanes.Length + appendPlanes.Length - 1;
        // The shared join plane is counted once. For example, 5 existing planes and 4 incoming
        // planes give 8.
        levelPath.pathPoints = new MovementPathData[levelPath.numPathPoints];
        int j = 0;
        for (int i = 0; i < originalPlanes.Length; i++)
        {
            levelPath.pathPoints[j] = originalPlanes[i];
            j++;
        }
        // Starting at 1 skips the incoming path's first plane, so this path's final plane stands
        // for the join.
        for (int i = 1; i < appendPlanes.Length; i++)
        {
            levelPath.pathPoints[j] = appendPlanes[i];
            j++;
        }
    }

    /// <summary>
    /// Only logs, and changes nothing, when the last plane center is more than 1 unit from the
    /// first.
    /// </summary>
    public void CheckFirstAndFinalPlanes()
    {
        Vector3 lastPosition = levelPath.pathPoints[levelPath.pathPoints.Length -1].pathPlane.planeCenter;
        Vector3 firstPosition = levelPath.pathPoints[0].pathPlane.planeCenter;
        float dist = Vector3.Distance(lastPosition, firstPosition);
        if(dist > 1f)
        {
            Debug.Log("path not connect at end because distance is > 1");
            Debug.Log("lastPlane pos = " + lastPosition +" firstPlane pos = " + firstPosition );
        }
    }

    /// <summary>
    /// The total length is the distanceOnPath of the last plane, at index numPathPoints - 1, so the
    /// path needs at least one plane and numPathPoints must match the array.
    /// </summary>
    public float GetTotalPathLength()
    {
        return levelPath.pathPoints[levelPath.numPathPoints - 1].pathPlane.distanceOnPath;
    }

    /// <summary>
    /// Turns the plane's 0..1 percentage into 0..100. For example, 0.423 becomes 42.3, and 1.02
    /// becomes 100 after clamping.
    /// </summary>
    public float GetHumanReadablePercentage(MovementPathData plane)
    {
        float ret = plane.pathPlane.percentage;
        ret *= 100;
        ret = Mathf.Clamp(ret, 0f, 100f);
        return ret;
    }
    /// <summary>
    /// Scales the clamped value once more and clamps again. For example, 50 becomes about 50.505,
    /// and any input from 99 upward ends at 100.
    /// </summary>
    public float GetAdjustedHumanReadablePercentage(MovementPathData plane)
    {
        float ret = GetHumanReadablePercentage(plane);
        ret *= 1.010101f;
        ret = Mathf.Clamp(ret, 0f, 100f);
        return ret;
    }
    //Returns true if the position was outside the bounds of the plane
    //outRotationToIntersection will rotate in the direction between where the firing position was and
    //the new normalized position.
    public static bool ClampPositionToPathSquare(MovementPathData pathData, ref Vector3 pathPos, ref Quaternion outRotationToIntersection, float percPathX, float percPathY)
    {
        // Bounds are a rectangle of percPathX*radiusX by percPathY*radiusY half-widths in the
        // plane's local X/Y. pathPos and outRotationToIntersection are only written when some axis
        // was clamped.
        bool ret = false;
        // Subtract the center, then rotate by worldToLocalRotation, to get the point's offset in
        // the plane's own axes.
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        bool doReturn = false;
        if (newPathPointPosOnAxis.x < percPathX * -pathData.pathPlane.radiusX)
        {
            newPathPointPosOnAxis.x = percPathX * -pathData.pathPlane.radiusX;
            ret = true;
            doReturn = true;
        }
        if (newPathPointPosOnAxis.x > percPathX * pathData.pathPlane.radiusX)
        {
            newPathPointPosOnAxis.x = percPathX * pathData.pathPlane.radiusX;
            ret = true;
            doReturn = true;
        }
        if (newPathPointPosOnAxis.y < percPathY * -pathData.pathPlane.radiusY)
        {
            newPathPointPosOnAxis.y = percPathY * -pathData.pathPlane.radiusY;
            ret = true;
            doReturn = true;
        }
        if (newPathPointPosOnAxis.y > percPathY * pathData.pathPlane.radiusY)
        {
            newPathPointPosOnAxis.y = percPathY * pathData.pathPlane.radiusY;
            ret = true;
            doReturn = true;
        }
        // When nothing was clamped, the method returns here, so the caller's position and rotation
        // keep their previous values.
        if (doReturn == false)
            return ret;
        // The plane's local up direction in world space is used as the up reference for the
        // rotation toward the clamped point.
        Vector3 normal = pathData.pathPlane.localToWorldRotation * cachedUpVector;

        pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
        pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        // The rotation points from the plane center toward the clamped world position.
        MathFcns.GetRotationTowardPoint(pathData.pathPlane.planeCenter, pathPos, normal, out outRotationToIntersection);
        return ret;
    }

    //Returns true if the position was outside the bounds of the plane
    //outRotationToIntersection will rotate in the direction between where the firing position was and
    //the new normalized position.
    public static bool ClampPositionToPathCircle(MovementPathData pathData, ref Vector3 pathPos, ref Quaternion outRotationToIntersection, float percPath)
    {
        // Unlike the square version, the rotation is written on every call, and a clamped pathPos
        // is mapped back only when some axis was out of range.
        bool ret = false;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        Vector3 normal = pathData.pathPlane.localToWorldRotation * cachedUpVector;

        // Both axes use radiusX, so the bound is a square with half-width percPath*radiusX, and
        // radiusY is not read. Abs makes a negative percPath give the same bound as a positive
        // one.
        float perc = percPath * pathData.pathPlane.radiusX;

        Vector3 pathRadius = Vector3.zero;
        pathRadius.x = perc;
        pathRadius.y = perc;
        //check bounds
        float minx = Mathf.Abs(pathRadius.x);
        float miny = Mathf.Abs(pathRadius.y);

        if (newPathPointPosOnAxis.x < -minx)
        {
            newPathPointPosOnAxis.x = -minx;
            ret = true;
        }
        if (newPathPointPosOnAxis.x > minx)
        {
            newPathPointPosOnAxis.x = minx;
            ret = true;
        }

        if (newPathPointPosOnAxis.y < -miny)
        {
            newPathPointPosOnAxis.y = -miny;
            ret = true;
        }
        if (newPathPointPosOnAxis.y > miny)
        {
            newPathPointPosOnAxis.y = miny;
            ret = true;
        }

        // Map the clamped local offset back to world space by rotating it, then adding the center
        // back.
        if (ret == true)
        {
            pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
            pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        }
        // Whether or not the point was clamped, this gives the rotation from the center toward
        // pathPos.
        MathFcns.GetRotationTowardPoint(pathData.pathPlane.planeCenter, pathPos, normal, out outRotationToIntersection);

        return ret;
    }

    /// <summary>
    /// Only the z and w parts of relXY are written, as the local offset divided by each radius. For
    /// example, local x = 1 with radiusX = 4 gives z = 0.25. x and y keep whatever the caller
    /// passed.
    /// </summary>
    public void MapWorld2Rel(MovementPathData pathData, Vector3 pathPos, ref Vector4 relXY)
    {
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        relXY.z = newPathPointPosOnAxis.x / pathData.pathPlane.radiusX;
        relXY.w = newPathPointPosOnAxis.y / pathData.pathPlane.radiusY;
    }

    //Returns true if the position was outside the bounds of the plane, and will update the pathPos to a valid location if it does collide
	//relX and relY are how far away from the plane the passed in position is. 0 = hit, -size = hit opposite, +value = didn't hit yet
    public uint CollidePathInfo(MovementPathData pathData, ref Vector3 pathPos, ref Vector4 relXY, float percPath)
    {
        // relXY.x and relXY.y hold signed distances to the nearer edge, and z and w hold the
        // normalized position. The clamp uses the same scaled bounds as CollidePathInfoSimple, and
        // the return value holds the CollidingPlane bits.
        CollidingPlane colliding = CollidingPlane.None;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        // With radiusX = 2, a local x of -1.5 gives -(2 - 1.5) = -0.5. A local x of -3 would give
        // +1, which is capped to 0. On the positive side, x = 1.5 gives 0.5, and x = 3 gives -1,
        // which is capped to 0.
        if (newPathPointPosOnAxis.x < 0)
        {
            relXY.x = -(pathData.pathPlane.radiusX + newPathPointPosOnAxis.x);
            if (relXY.x > 0)
                relXY.x = 0;
        }
        else
        {
            relXY.x = pathData.pathPlane.radiusX - newPathPointPosOnAxis.x;
            if (relXY.x < 0)
                relXY.x = 0;
        }
        if (newPathPointPosOnAxis.y < 0)
        {
            relXY.y = -(pathData.pathPlane.radiusY + newPathPointPosOnAxis.y);
            if (relXY.y > 0)
                relXY.y = 0;
        }
        else
        {
            relXY.y = pathData.pathPlane.radiusY - newPathPointPosOnAxis.y;
            if (relXY.y < 0)
                relXY.y = 0;
        }
        // The normalized position is worked out before clamping, so it can go beyond ±1. For
        // example, local y = -6 with radiusY = 4 gives w = -1.5.
        relXY.z = newPathPointPosOnAxis.x / pathData.pathPlane.radiusX;
        relXY.w = newPathPointPosOnAxis.y / pathData.pathPlane.radiusY;

        // The collision bounds are the radii scaled by percPath, while the relXY distances above
        // use the full radii.
        if (newPathPointPosOnAxis.x < percPath * -pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Left;
            newPathPointPosOnAxis.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.x > percPath * pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Right;
            newPathPointPosOnAxis.x = percPath * pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.y < percPath * -pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Down;
            newPathPointPosOnAxis.y = percPath * -pathData.pathPlane.radiusY;
        }
        if (newPathPointPosOnAxis.y > percPath * pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Up;
            newPathPointPosOnAxis.y = percPath * pathData.pathPlane.radiusY;
        }
        // pathPos is only rewritten when at least one side was hit.
        if (colliding != CollidingPlane.None)
        {
            //update pathPos
            pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
            pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        }
        // Sides are ORed together. For example, a point past both the left and the top bounds
        // returns Left|Up = 0x05.
        return (uint)colliding;
    }

    /// <summary>
    /// Same as CollidePathInfo except there is no Down test. A point below -percPath*radiusY keeps
    /// its y, and Down is never set, although relXY still reports its distances.
    /// </summary>
    public uint CollidePathInfoGROUND(MovementPathData pathData, ref Vector3 pathPos, ref Vector4 relXY, float percPath)
    {
        CollidingPlane colliding = CollidingPlane.None;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        if (newPathPointPosOnAxis.x < 0)
        {
            relXY.x = -(pathData.pathPlane.radiusX + newPathPointPosOnAxis.x);
            if (relXY.x > 0)
                relXY.x = 0;
        }
        else
        {
            relXY.x = pathData.pathPlane.radiusX - newPathPointPosOnAxis.x;
            if (relXY.x < 0)
                relXY.x = 0;
        }
        if (newPathPointPosOnAxis.y < 0)
        {
            relXY.y = -(pathData.pathPlane.radiusY + newPathPointPosOnAxis.y);
            if (relXY.y > 0)
                relXY.y = 0;
        }
        else
        {
            relXY.y = pathData.pathPlane.radiusY - newPathPointPosOnAxis.y;
            if (relXY.y < 0)
                relXY.y = 0;
        }
        relXY.z = newPathPointPosOnAxis.x / pathData.pathPlane.radiusX;
        relXY.w = newPathPointPosOnAxis.y / pathData.pathPlane.radiusY;

        if (newPathPointPosOnAxis.x < percPath * -pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Left;
            newPathPointPosOnAxis.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.x > percPath * pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Right;
            newPathPointPosOnAxis.x = percPath * pathData.pathPlane.radiusX;
        }
        // Only the upper Y bound is enforced here.
        if (newPathPointPosOnAxis.y > percPath * pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Up;
            newPathPointPosOnAxis.y = percPath * pathData.pathPlane.radiusY;
        }
        if (colliding != CollidingPlane.None)
        {
            //update pathPos
            pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
            pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        }
        return (uint)colliding;
    }

    /// <summary>
    /// The same scaled-bound clamp and flag result as CollidePathInfo, with no relXY output.
    /// </summary>
    public uint CollidePathInfoSimple(MovementPathData pathData, ref Vector3 pathPos, float percPath)
    {
        CollidingPlane colliding = CollidingPlane.None;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        if (newPathPointPosOnAxis.x < percPath * -pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Left;
            newPathPointPosOnAxis.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.x > percPath * pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Right;
            newPathPointPosOnAxis.x = percPath * pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.y < percPath * -pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Down;
            newPathPointPosOnAxis.y = percPath * -pathData.pathPlane.radiusY;
        }
        if (newPathPointPosOnAxis.y > percPath * pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Up;
            newPathPointPosOnAxis.y = percPath * pathData.pathPlane.radiusY;
        }
        if (colliding != CollidingPlane.None)
        {
            //update pathPos
            pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
            pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        }
        return (uint)colliding;
    }

    /// <summary>
    /// Same as CollidePathInfoSimple but without the Down test, so only the Left, Right and Up
    /// bounds clamp the point.
    /// </summary>
    public uint CollidePathInfoSimpleGROUND(MovementPathData pathData, ref Vector3 pathPos, float percPath)
    {
        CollidingPlane colliding = CollidingPlane.None;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        if (newPathPointPosOnAxis.x < percPath * -pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Left;
            newPathPointPosOnAxis.x = percPath * -pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.x > percPath * pathData.pathPlane.radiusX)
        {
            colliding |= CollidingPlane.Right;
            newPathPointPosOnAxis.x = percPath * pathData.pathPlane.radiusX;
        }
        if (newPathPointPosOnAxis.y > percPath * pathData.pathPlane.radiusY)
        {
            colliding |= CollidingPlane.Up;
            newPathPointPosOnAxis.y = percPath * pathData.pathPlane.radiusY;
        }
        if (colliding != CollidingPlane.None)
        {
            //update pathPos
            pointToCastOnAxis = pathData.pathPlane.localToWorldRotation * newPathPointPosOnAxis;
            pathPos = pointToCastOnAxis + pathData.pathPlane.planeCenter;
        }
        return (uint)colliding;
    }

    /// <summary>
    /// Test only: it returns true when the point lies outside the percPath-scaled rectangle on any
    /// axis, and changes nothing.
    /// </summary>
    public static bool CollidesWithPathEdgeSquare(MovementPathData pathData, Vector3 pathPos, float percPath)
    {
        bool ret = false;
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        if (newPathPointPosOnAxis.x < percPath * -pathData.pathPlane.radiusX)
        {
            ret = true;
        }
        if (newPathPointPosOnAxis.x > percPath * pathData.pathPlane.radiusX)
        {
            ret = true;
        }
        if (newPathPointPosOnAxis.y < percPath * -pathData.pathPlane.radiusY)
        {
            ret = true;
        }
        if (newPathPointPosOnAxis.y > percPath * pathData.pathPlane.radiusY)
        {
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Returns (distance measure of the local offset + radiusFromPos²) divided by
    /// (percPath*radiusX)². radiusY is not used.
    /// </summary>
    public static float GetPercentageFromPathCenterCircle(MovementPathData pathData, Vector3 pathPos, float radiusFromPos, float percPath)
    {
        float distanceToCenterOfPath = 0; //distance from path's center to position on path's center using radiusOffset
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        // Adding planeCenter here and then measuring from planeCenter cancels out, so the measure
        // is taken on the local offset itself.
        newPathPointPosOnAxis += pathData.pathPlane.planeCenter;

        distanceToCenterOfPath = MathFcns.CalculateDistanceNoSqrt(pathData.pathPlane.planeCenter, newPathPointPosOnAxis);

        float perc = percPath * (pathData.pathPlane.radiusX);
        distanceToCenterOfPath += (radiusFromPos * radiusFromPos);
        perc = perc * perc;
        return distanceToCenterOfPath / (perc);
    }

    /// <summary>
    /// Outputs a signed ratio per axis. Adding planeCenter and then subtracting it cancels, so each
    /// distance is just the local offset on that axis.
    /// </summary>
    public static void GetPercentageFromPathCenterSquare(MovementPathData pathData, Vector3 pathPos,
        float radiusFromPosX, float radiusFromPosY, float percPathX, float percPathY,
        out float outPercX, out float outPercY)
    {
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        newPathPointPosOnAxis += pathData.pathPlane.planeCenter;

        float distanceToCenterOfPathX = newPathPointPosOnAxis.x - pathData.pathPlane.planeCenter.x;
        float distanceToCenterOfPathY = newPathPointPosOnAxis.y - pathData.pathPlane.planeCenter.y;

        float percX = percPathX * (pathData.pathPlane.radiusX);
        float percY = percPathY * (pathData.pathPlane.radiusY);
        // For example, local x = 1, radiusFromPosX = 0.5, percPathX = 1 and radiusX = 3 give
        // outPercX = 1.5 / 3 = 0.5. A point on the negative side gives a negative ratio.
        outPercX = (distanceToCenterOfPathX + radiusFromPosX) / percX;
        outPercY = (distanceToCenterOfPathY + radiusFromPosY) / percY;
    }

    /// <summary>
    /// Same computation as GetPercentageFromPathCenterCircle: radiusX only, with radiusFromPos
    /// squared and the scaled radius squared.
    /// </summary>
    public static float GetPercentageFromPathCenterSquare(MovementPathData pathData, Vector3 pathPos, float radiusFromPos, float percPath)
    {
        float distanceToCenterOfPath = 0; //distance from path's center to position on path's center using radiusOffset
        Vector3 pointToCastOnAxis = pathPos - pathData.pathPlane.planeCenter;
        Vector3 newPathPointPosOnAxis = pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis;
        newPathPointPosOnAxis += pathData.pathPlane.planeCenter;

        distanceToCenterOfPath = MathFcns.CalculateDistanceNoSqrt(pathData.pathPlane.planeCenter, newPathPointPosOnAxis);

        float perc = percPath * (pathData.pathPlane.radiusX);
        distanceToCenterOfPath += (radiusFromPos * radiusFromPos);
        perc = perc * perc;
        return distanceToCenterOfPath / (perc);
    }

    /// <summary>
    /// Only rotates and does not subtract planeCenter, so the input is treated as a direction or an
    /// offset rather than a position.
    /// </summary>
    public static void ConvertPointToPlaneSpace(MovementPathData pathData, Vector3 universePos, out Vector3 planeSpacePos)
    {
        planeSpacePos = (pathData.pathPlane.worldToLocalRotation * universePos);
    }

    /// <summary>
    /// Both centers are subtracted and both results rotated, so the result equals
    /// worldToLocalRotation * (pos1 - pos2).
    /// </summary>
    public static void SubtractPointsInPlaneSpace(MovementPathData pathData, Vector3 pos1, Vector3 pos2, out Vector3 planeSpacePos)
    {
        Vector3 pointToCastOnAxis = pos1 - pathData.pathPlane.planeCenter;
        Vector3 newPos1 = (pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis);
        pointToCastOnAxis = pos2 - pathData.pathPlane.planeCenter;
        Vector3 newPos2 = (pathData.pathPlane.worldToLocalRotation * pointToCastOnAxis);
        planeSpacePos = newPos1 - newPos2;

    }

    /// <summary>
    /// Sets the transform's localRotation, not its world rotation, to the plane's orientation, and
    /// then optionally adds an extra Euler rotation in its own space.
    /// </summary>
    public static void RotateObjectForwardOnPath(MovementPathData pathData, ref Transform gameObjTrans, Vector3 additionalRotation, bool interpolateCurrent, float interpolatePercentage)
    {
        Quaternion normRot = pathData.pathPlane.localToWorldRotation;
        if (interpolateCurrent)
        {
            // Lerp goes from the plane rotation to the current one, so interpolatePercentage 0
            // snaps to the plane and 1 keeps the current rotation.
            gameObjTrans.localRotation = Quaternion.Lerp(normRot, gameObjTrans.localRotation, interpolatePercentage);
        }
        else
        {
            gameObjTrans.localRotation = normRot;
        }
        if (additionalRotation.x != 0 || additionalRotation.y != 0 || additionalRotation.z != 0)
        {
            // The zero check skips the Rotate call when no extra angles were given.
            gameObjTrans.Rotate(additionalRotation, Space.Self);
        }
    }

    /// <summary>
    /// Takes the offset from the plane center and passes it on. The callee rotates that offset and
    /// adds the center back.
    /// </summary>
    public static void MapAbsolutePathPositionToUniversePosition(MovementPathData pathData, Vector3 currentPathPos, ref Vector3 universePos)
    {
        MapPathPositionRelativePlaneToUniversePosition(pathData, currentPathPos - pathData.pathPlane.planeCenter, ref universePos);
    }

    /// <summary>
    /// Treats currentPathPos as an offset in the plane's local axes: it is rotated into world space
    /// and then moved to the plane center.
    /// </summary>
    public static void MapPathPositionRelativePlaneToUniversePosition(MovementPathData pathData, Vector3 currentPathPos, ref Vector3 universePos)
    {
        universePos = pathData.pathPlane.localToWorldRotation * currentPathPos;
        universePos = universePos + pathData.pathPlane.planeCenter;
    }


    /// <summary>
    /// Rotates a local direction into world space. No translation is applied.
    /// </summary>
    public static void AlignVectorForwardOnPath(MovementPathData pathData, Vector3 pathVector, out Vector3 universeVector)
    {
        universeVector = pathData.pathPlane.localToWorldRotation * pathVector;
    }

    /// <summary>
    /// Passes the two plane centers and the position to MathFcns.GetClosetPointOnALine and returns
    /// its value unchanged.
    /// </summary>
    public static float GetPercentageBetweenPathPoints(MovementPathData pathPointBehind, MovementPathData pathPointInFront, Vector3 position)
    {
        return MathFcns.GetClosetPointOnALine(pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, position);


    }

	/// <summary>
	/// Blends two neighbouring planes field by field and records behindIndex as the left index.
	/// Unity's Lerp functions clamp percentage to 0..1. Fields not set here keep their earlier
	/// values in interpolatedPathPoint.
	/// </summary>
	public static void InterpolatePlane(MovementPathData pathPointBehind, MovementPathData pathPointInFront, int behindIndex, int frontIndex, float percentage, ref MovementPathData interpolatedPathPoint)
	{
		interpolatedPathPoint.indexToLeftPathPlane = behindIndex;
		
		interpolatedPathPoint.pathPlane.planeCenter = Vector3.Lerp(pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, percentage);
		// Both rotations are blended on their own instead of one being derived from the other.
		interpolatedPathPoint.pathPlane.localToWorldRotation = Quaternion.Lerp(pathPointBehind.pathPlane.localToWorldRotation, pathPointInFront.pathPlane.localToWorldRotation, percentage);
		interpolatedPathPoint.pathPlane.worldToLocalRotation = Quaternion.Lerp(pathPointBehind.pathPlane.worldToLocalRotation, pathPointInFront.pathPlane.worldToLocalRotation, percentage);
		interpolatedPathPoint.pathPlane.radiusX = Mathf.Lerp(pathPointBehind.pathPlane.radiusX, pathPointInFront.pathPlane.radiusX, percentage);
		interpolatedPathPoint.pathPlane.radiusY = Mathf.Lerp(pathPointBehind.pathPlane.radiusY, pathPointInFront.pathPlane.radiusY, percentage);
		interpolatedPathPoint.pathPlane.percentage = Mathf.Lerp(pathPointBehind.pathPlane.percentage, pathPointInFront.pathPlane.percentage, percentage);
        interpolatedPathPoint.pathPlane.distanceOnPath = Mathf.Lerp(pathPointBehind.pathPlane.distanceOnPath, pathPointInFront.pathPlane.distanceOnPath, percentage);

	}

	/// <summary>
	/// Gets the blend factor from where the position projects between the two centers, then blends
	/// as above.
	/// </summary>
	public static void InterpolatePlane(MovementPathData pathPointBehind, MovementPathData pathPointInFront, int behindIndex, int frontIndex, Vector3 position, ref MovementPathData interpolatedPathPoint)
	{
		float percentage = MathFcns.GetClosetPointOnALine(pathPointBehind.pathPlane.planeCenter, pathPointInFront.pathPlane.planeCenter, position);
		InterpolatePlane(pathPointBehind, pathPointInFront, behindIndex, frontIndex, percentage, ref interpolatedPathPoint);
	}
    /// <summary>
    /// Finds the plane at a given 0..1 path percentage by walking from startingIndex toward it and
    /// blending the two planes around it. The walk depends on percentages rising along pathPoints.
    /// Values of 1 or more, and of 0 or less, return the end planes directly.
    /// </summary>
    public void CalculatePathPlaneAtPathPercentage(ref MovementPathData pathPlane, float percentage, int startingIndex)
    {
        // The early returns copy an end plane and set its index, so no walk is needed at the ends.
        if (percentage >= 1.0f)
        {
            pathPlane = levelPath.pathPoints[levelPath.numPathPoints - 1];
            pathPlane.indexToLeftPathPlane = levelPath.numPathPoints - 1;
            return;
        }
        if (percentage <= 0f)
        {
            pathPlane = levelPath.pathPoints[0];
            pathPlane.indexToLeftPathPlane = 0;
            return;
        }

        // Both values start at the start plane. Each loop moves forward past all planes whose
        // percentage is at most the target, or backward past all planes whose percentage is at
        // least the target.
        int tempOldIndex = startingIndex;
        float behindPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.percentage;
        float forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.percentage;

        //go backwards
        if (behindPathValue > percentage)
        {
            //as long as forward value is indicating we are too high
            while (forwardPathValue >= percentage)
            {
                //update values accordingly
                behindPathValue = forwardPathValue;
                tempOldIndex--;
                forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.percentage;
            }
            // Example: percentages [0, 0.25, 0.5, 1], start 3, target 0.3. The walk stops at index
            // 1 with behind 0.5 and forward 0.25, giving (0.3 - 0.25) / 0.25 = 0.2 between planes
            // 1 and 2.
            float percentage2 = 0;
            // When the two planes have equal values, the guard avoids a divide by zero and the
            // blend stays at 0.
            if (behindPathValue - forwardPathValue > 0)
            {
                percentage2 = (percentage - forwardPathValue) / (behindPathValue - forwardPathValue);
            }
            InterpolatePlane(levelPath.pathPoints[tempOldIndex], levelPath.pathPoints[tempOldIndex + 1], tempOldIndex, tempOldIndex + 1, percentage2, ref pathPlane);
        }
        else
        {
            //as long as forward value is indicating we are too low
            while (forwardPathValue <= percentage)
            {
                //update values accordingly
                behindPathValue = forwardPathValue;
                tempOldIndex++;
                forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.percentage;
            }

            // Example: percentages [0, 0.25, 0.5, 1], start 1, target 0.6. The walk stops at index
            // 3 with behind 0.5 and forward 1, giving (0.6 - 0.5) / 0.5 = 0.2 between planes 2 and
            // 3.
            float percentage2 = 0;
            if (forwardPathValue - behindPathValue > 0)
            {
                percentage2 = (percentage - behindPathValue) / (forwardPathValue - behindPathValue);
            }
            InterpolatePlane(levelPath.pathPoints[tempOldIndex - 1], levelPath.pathPoints[tempOldIndex], tempOldIndex - 1, tempOldIndex, percentage2, ref pathPlane);
        }
    }

    /// <summary>
    /// Same walk as the percentage version, keyed on distanceOnPath instead, with the same two end
    /// cases.
    /// </summary>
    public void CalculatePathPlaneAtDistance(ref MovementPathData pathPlane, float distance, int startingIndex)
    {
        // The upper limit is the last plane's distance, so with rising distances the forward walk
        // below stops at the last plane at the latest.
        if (distance >= GetTotalPathLength())
        {
            pathPlane = levelPath.pathPoints[levelPath.numPathPoints - 1];
            pathPlane.indexToLeftPathPlane = levelPath.numPathPoints - 1;
            return;
        }
        if (distance <= 0f)
        {
            pathPlane = levelPath.pathPoints[0];
            pathPlane.indexToLeftPathPlane = 0;
            return;
        }

        // For example, distances [0, 10, 30], start 0, target 20: the forward walk stops at index
        // 2, giving (20 - 10) / 20 = 0.5 between planes 1 and 2.
        int tempOldIndex = startingIndex;
        float behindPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.distanceOnPath;
        float forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.distanceOnPath;

        //go backwards
        if (behindPathValue > distance)
        {
            //as long as forward value is indicating we are too high
            while (forwardPathValue >= distance)
            {
                //update values accordingly
                behindPathValue = forwardPathValue;
                tempOldIndex--;
                forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.distanceOnPath;
            }
            float percentage2 = 0;
            if (behindPathValue - forwardPathValue > 0)
            {
                percentage2 = (distance - forwardPathValue) / (behindPathValue - forwardPathValue);
            }
            InterpolatePlane(levelPath.pathPoints[tempOldIndex], levelPath.pathPoints[tempOldIndex + 1], tempOldIndex, tempOldIndex + 1, percentage2, ref pathPlane);
        }
        else
        {
            //as long as forward value is indicating we are too low
            while (forwardPathValue <= distance)
            {
                //update values accordingly
                behindPathValue = forwardPathValue;
                tempOldIndex++;
                forwardPathValue = levelPath.pathPoints[tempOldIndex].pathPlane.distanceOnPath;
            }

            float percentage2 = 0;
            if (forwardPathValue - behindPathValue > 0)
            {
                percentage2 = (distance - behindPathValue) / (forwardPathValue - behindPathValue);
            }
            InterpolatePlane(levelPath.pathPoints[tempOldIndex - 1], levelPath.pathPoints[tempOldIndex], tempOldIndex - 1, tempOldIndex, percentage2, ref pathPlane);
        }
    }

	/// <summary>
	/// Returns the plane's local +Z axis in world space. The clamp methods use local up (+Y) as
	/// their reference instead.
	/// </summary>
	public static void GetMovementPathNormal(MovementPathData pathData, ref Vector3 outNormal)
	{
		outNormal.x = 0;
		outNormal.y = 0;
		outNormal.z = 1;
        outNormal = pathData.pathPlane.localToWorldRotation * outNormal;
    }
	
	/// <summary>
	/// Moves pathData to where point projects onto the path, starting from the segment at
	/// pathData.indexToLeftPathPlane. Near either end of a segment it looks at the neighbouring
	/// segment and keeps whichever projection is closer. Finally it blends the two bounding planes
	/// into pathData.
	/// </summary>
	public void UpdatePathData(ref MovementPathData pathData, Vector3 point)
	{
		int index = pathData.indexToLeftPathPlane;
		// The index is capped at numPathPoints - 2, so index + 1 is always a valid second point of
		// the segment.
		if (pathData.indexToLeftPathPlane >= levelPath.numPathPoints - 1)
		{
			index = levelPath.numPathPoints - 2;
		}

		bool found = false;
		int lastIndex = -1;
		Vector3 pointInPath;
		pointInPath.x = 0;
		pointInPath.y = 0;
		pointInPath.z = 0;

		// checkOverrideIndex and the previous pass's projection and percentage hold the last
		// candidate. On the first pass that candidate is the zero vector set above, together with
		// the incoming plane percentage.
		int checkOverrideIndex = index;
		float percentageFromPath = pathData.pathPlane.percentage;
		while (!found)
		{
			Vector3 checkPosition = pointInPath;
			float checkPercent = percentageFromPath;

			// Projects the point onto the segment from plane index to plane index + 1, returning
			// the fraction along it and the projected point.
			percentageFromPath = MathFcns.GetClosetPointOnALine(levelPath.pathPoints[index].pathPlane.planeCenter, levelPath.pathPoints[index + 1].pathPlane.planeCenter, point, out pointInPath);

			// Close to the segment's start, so the previous segment may fit better.
			if (percentageFromPath <= PATH_CHECK_NEXT_ITEM_EPSILON)
			{
				// There is no earlier segment, so the first segment is kept with the current
				// fraction.
				if (index - 1 < 0) //check if we are at the end
				{
					index = 0;
					found = true;
				}
				else
				{
					//check to see if it's better to stay or move
					float checkDistance = MathFcns.CalculateDistanceNoSqrt(point, checkPosition);
					float pointDistance = MathFcns.CalculateDistanceNoSqrt(point, pointInPath);

					// If the earlier candidate is at least as close, the search goes back to it
					// and stops. Otherwise it steps one segment back and tries again.
					if (checkDistance <= pointDistance)
					{
						//our stored value is closer, use that
						index = checkOverrideIndex;
						percentageFromPath = checkPercent;
						found = true;
					}
					else
					{
						//check to see if it's closer to search backwards
						checkOverrideIndex = index;
						index--;
					}
				}
			}
			else if (percentageFromPath >= 0.9f)
			{
				// Close to the segment's end. At the last segment, the result is pinned between
				// the last two planes. Otherwise the same closer-candidate test decides whether to
				// stop or step forward.
				if (index + 1 >= levelPath.numPathPoints - 1)
				{
					index = levelPath.numPathPoints - 2;
					lastIndex = levelPath.numPathPoints - 1;
					found = true;
				}
				else
				{
					//check to see if it's better to stay or move
					float checkDistance = MathFcns.CalculateDistanceNoSqrt(point, checkPosition);
					float pointDistance = MathFcns.CalculateDistanceNoSqrt(point, pointInPath);

					if (checkDistance <= pointDistance)
					{
						//our stored value is closer, use that
						index = checkOverrideIndex;
						percentageFromPath = checkPercent;
						found = true;
					}
					else
					{
						//check to see if it's closer to search forwards
						checkOverrideIndex = index;
						index++;
					}
				}
			}
			else
			{
				// A fraction strictly between the two thresholds means the point lies well inside
				// this segment.
				found = true;
			}
		}

		// Unless the end case already set it, the right plane is the one after index, capped at
		// the last plane.
		if (lastIndex == -1)
		{
			lastIndex = index + 1;
			if (lastIndex >= levelPath.numPathPoints) lastIndex = levelPath.numPathPoints - 1;
		}
		InterpolatePlane(levelPath.pathPoints[index], levelPath.pathPoints[lastIndex], index, lastIndex, percentageFromPath, ref pathData);
	}

    /// <summary>
    /// Linear scan for the plane whose center gives the smallest distance value. Ties keep the
    /// earlier plane. The returned copy has indexToLeftPathPlane set to the index it was found at.
    /// </summary>
    public MovementPathData GetClosestMovementPathDataToPoint(Vector3 pt)
    {
        // If no plane gives a value below this starting value, plane 0 is returned.
        float minDist = 1000000;
        int minIndex = 0;
        for (int i = 0; i < levelPath.numPathPoints; i++)
        {
            float dist = MathFcns.CalculateDistanceNoSqrt(levelPath.pathPoints[i].pathPlane.planeCenter, pt);
            if (dist < minDist)
            {
                minDist = dist;
                minIndex = i;
            }
        }
        MovementPathData outData = levelPath.pathPoints[minIndex];
        outData.indexToLeftPathPlane = minIndex;

        return outData;
    }
	/// <summary>
	/// Starts from the nearest plane and then refines it. A nearest plane at the very end is
	/// handled by UpdatePathData capping the index to the last segment.
	/// </summary>
	public void InitPathData(ref MovementPathData pathData, Vector3 point)
	{
        pathData = GetClosestMovementPathDataToPoint(point);

        UpdatePathData(ref pathData, point);
	}

    /// <summary>
    /// Rotates the local (speedX, speedY, speedZ) into world space using the plane's orientation.
    /// </summary>
    public static void GetVelocityVectorFromPath(MovementPathData pathData, float speedX, float speedY, float speedZ, ref Vector3 outVel)
	{
		outVel.x = 0;
		outVel.y = 0;
		outVel.z = 0;

        Vector3 vec = new Vector3();
        vec.x = speedX;
        vec.y = speedY;
        vec.z = speedZ;
        outVel = pathData.pathPlane.localToWorldRotation * vec;
	}

	

	
	/// <summary>
	/// Draws one debug line between each pair of neighbouring plane centers, numPathPoints - 1
	/// lines in all.
	/// </summary>
	public void drawPath(Color color)
	{
		for (uint i = 0; i < levelPath.numPathPoints - 1; i++)
		{
			Debug.DrawLine(levelPath.pathPoints[i].pathPlane.planeCenter, levelPath.pathPoints[i + 1].pathPlane.planeCenter, color);
		}
	}
}
