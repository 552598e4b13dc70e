/*
 * Builds a physical cable between two rigid bodies and draws it as a smoothed spline. Awake walks
 * the spline authored on the attached BezierSplineComponent to spawn a chain of hinged CableItem
 * bodies. It then empties that spline and joins the chain's first and last items to startItem and
 * endItem with HingeJoint2D. Each LateUpdate, RefreshLine rebuilds the spline from the item
 * positions and the two visual attachment points, adding sideways Perlin noise, and UpdateSound
 * drives three looping sounds from the chain's speed, joint forces and contacts. SetKinematic
 * switches the whole chain, leaving end bodies that started kinematic alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cable : MonoBehaviour
{
    /// <summary>
    /// Items skipped at the front of cableItems when RefreshLine copies positions into the spline;
    /// when above zero, the spline point at this index also gets a tangent aimed at the next point.
    /// </summary>
    public int ignoredPointCountAtEnd;
    /// <summary>
    /// Extra items left out at the back of cableItems in RefreshLine (the last item is left out
    /// anyway); when above zero, the point this many places before the last spline point gets a
    /// smoothed tangent.
    /// </summary>
    public int ignoredPointCountAtStart;

    /// <summary>
    /// When set, these replace the attachment points found in Awake, both as spline end positions
    /// and as the source of the end tangent directions.
    /// </summary>
    public Transform overrideVisualStart;
    public Transform overrideVisualEnd;

    Transform visualStart;
    Transform visualEnd;
    /// <summary>
    /// One sideways offset in [-1, 1] per spline point, regenerated when the point count or
    /// noiseScale changes.
    /// </summary>
    float[] noiseValues;

    public GameObject startItem;
    public GameObject endItem;

    // Contains an instance of the item that is inserted inbetween the two items defined by  startItem and endItem.
    public GameObject inbetweenItemPrefab;
    /// <summary>
    /// Target item length; CreateInbetweens rounds the item count down, so real spacing is at least
    /// this unless the spline is shorter than one item.
    /// </summary>
    public float itemLength = 0.5f;

    // A list of all the items created/used as Cable items
    public List<CableItem> cableItems = new List<CableItem>();

    public float noiseScale = 0.5f;
    public float noiseAmplitude = 0.1f;
    /// <summary>
    /// Starts at -1 so the first RefreshLine always counts noiseScale as changed.
    /// </summary>
    float noiseScaleInitialized = -1f;

    /// <summary>
    /// Scales the outgoing tangent at spline point 0 and the smoothed tangent at the point chosen
    /// by ignoredPointCountAtEnd.
    /// </summary>
    public float startTangentLength = 1f;
    public float endTangentLength = 1f;

    GameObject ropeStart;
    Vector3 ropeStartOffset;

    /// <summary>
    /// The spline Awake empties and RefreshLine refills every frame from the items.
    /// </summary>
    BezierSplineComponent line;

    /// <summary>
    /// Recorded in Awake so SetKinematic never changes end bodies that were kinematic from the
    /// start.
    /// </summary>
    bool startWasKinematic;
    bool endWasKinematic;

    public SoundDefinition tensionSound;
    public SoundDefinition moveAirSound;
    public SoundDefinition dragSound;

    SoundInstance tensionSoundSource;
    SoundInstance moveAirSoundSource;
    SoundInstance dragSoundSource;
    /// <summary>
    /// Multiplies all three volumes in UpdateSound; FadeOutSounds tweens it down to zero.
    /// </summary>
    float volumeMultiplier = 1f;

    /// <summary>
    /// Object the sounds are played on; UpdateSound keeps it midway between startItem and endItem.
    /// </summary>
    GameObject soundPosition; 

    /// <summary>
    /// When set, Awake makes the chain and non-kinematic ends kinematic once all joints exist.
    /// </summary>
    public bool startKinematic;

    /// <summary>
    /// Copies this object's layer onto each spawned item.
    /// </summary>
    public bool setLayerOfParent;

    /// <summary>
    /// Lazily finds the child named "_Generated" or creates it; every spawned item is parented here
    /// so ClearInbetweens can remove them together.
    /// </summary>
    public Transform generatedContainer
    {
        get
        {
            if (!_generatedContainer)
            {
                var tmp = transform.Find("_Generated");
                if (tmp)
                    _generatedContainer = tmp;
                else
                {
                    _generatedContainer = new GameObject("_Generated").transform;
                    _generatedContainer.parent = transform;
                }
            }
            return _generatedContainer;
        }
    }
    Transform _generatedContainer;

    void Awake ()
    {
        // Created in Awake because OnEnable, which runs after it, plays the sounds on this object.
        soundPosition = new GameObject("Sound pos");
        soundPosition.transform.parent = transform;

        line = GetComponent<BezierSplineComponent>();

        // The start joint must exist before CreateInbetweens, because CreateElement aims the first
        // item away from this joint's anchor; a newly added joint gets an explicit zero connected
        // anchor instead of auto-configuration.
        startItemJoint = startItem.GetComponent<HingeJoint2D>();
        if (!startItemJoint)
        {
            startItemJoint = startItem.AddComponent<HingeJoint2D>();
            startItemJoint.autoConfigureConnectedAnchor = false;
            startItemJoint.connectedAnchor = Vector2.zero;
        }

        line = GetComponent<BezierSplineComponent>();
        // The authored spline is built with 10 steps so CreateInbetweens can iterate along it and
        // read its Length.
        line.Spline.ReparamType = BaseSpline.SplineReparamType.InfoFields;
        line.Spline.StepCount = 10;
        line.Spline.Build();

        // Spawn the path of the cable while setting up the item chain
        CreateInbetweens();

        // Switch back to a simpler reparametrization mode
        line.Spline.ReparamType = BaseSpline.SplineReparamType.ArcLength;
        line.Spline.StepCount = 2;
        // Authored points are cleared because RefreshLine appends its own from item positions.
        line.Spline.RemoveAllPoints();
        line.Spline.Build();

        // The end joint follows the same find-or-add pattern as the start joint.
        HingeJoint2D endItemJoint = endItem.GetComponent<HingeJoint2D>();
        if (!endItemJoint)
        {
            endItemJoint = endItem.AddComponent<HingeJoint2D>();
            endItemJoint.autoConfigureConnectedAnchor = false;
            endItemJoint.connectedAnchor = Vector2.zero;
        }

        // Synchronize rotation of start/end items and their partners
        float lastEndItemRotation = endItem.GetComponent<Rigidbody2D>().rotation;
        float lastCableItemRotation = cableItems[cableItems.Count-1].rb2d.rotation;
        endItem.GetComponent<Rigidbody2D>().rotation = lastEndItemRotation;
        cableItems[cableItems.Count-1].rb2d.rotation = lastEndItemRotation;

        // Create joint between last cable item and end item
        endItemJoint.connectedBody = cableItems[cableItems.Count-1].rb2d;

        // When limits are enabled, both are shifted by 180 degrees.
        if (endItemJoint.useLimits)
        {
            JointAngleLimits2D limits = endItemJoint.limits;
            limits.min += 180;
            limits.max += 180;
            endItemJoint.limits = limits;
        }

        // Revert rotation to prevent weird effects.
        endItem.GetComponent<Rigidbody2D>().rotation = lastEndItemRotation;
        cableItems[cableItems.Count-1].rb2d.rotation = lastCableItemRotation;

        // Both ends of the chain get a RotationFix component.
        cableItems[cableItems.Count-1].gameObject.AddComponent<RotationFix>();

        // Synchronize rotation of start/end items and their partners
        float lastStartItemRotation = startItem.GetComponent<Rigidbody2D>().rotation;
        lastCableItemRotation = cableItems[0].rb2d.rotation;
        startItem.GetComponent<Rigidbody2D>().rotation = lastStartItemRotation;
        cableItems[0].rb2d.rotation = lastStartItemRotation;

        // Create joint between start item and first cable item
        startItemJoint.connectedBody = cableItems[0].rb2d;
        // The first item's collider reaches size.x to the left of its pivot (see CreateElement),
        // so this anchor sits at that item's back end in its local space.
        startItemJoint.connectedAnchor = Vector3.left * cableItems[0].GetComponent<BoxCollider2D>().size.x;

        // Revert rotation to prevent weird effects.
        startItem.GetComponent<Rigidbody2D>().rotation = lastStartItemRotation;
        cableItems[0].rb2d.rotation = lastCableItemRotation;

        cableItems[0].gameObject.AddComponent<RotationFix>();

        // A CableEnd supplies its visualConnectionPoint as the drawn end; otherwise the item's own
        // transform is used.
        CableEnd cableEnd = startItem.GetComponent<CableEnd>();

        if (cableEnd)
            visualStart = cableEnd.visualConnectionPoint;
        else
            visualStart = startItem.transform;

        cableEnd = endItem.GetComponent<CableEnd>();

        if (cableEnd)
            visualEnd = cableEnd.visualConnectionPoint;
        else
            visualEnd = endItem.transform;

        // Remembered before SetKinematic can change them.
        if (endItem.GetComponent<Rigidbody2D>().isKinematic)
            endWasKinematic = true;

        if (startItem.GetComponent<Rigidbody2D>().isKinematic)
            startWasKinematic = true;

        if (startKinematic)
            SetKinematic(true);

        // Fills the emptied spline right away so it matches the chain before the first LateUpdate.
        RefreshLine();
    }

    void OnEnable()
    {
        // Every enable starts new sound instances on soundPosition; UpdateSound then sets their
        // volume and pitch at once.
        dragSoundSource = dragSound.Play(soundPosition, 0f, 1f);
        moveAirSoundSource = moveAirSound.Play(soundPosition, 0f, 1f);
        tensionSoundSource = tensionSound.Play(soundPosition, 0f, 1f);

        UpdateSound();
    }

    /// <summary>
    /// Tweens volumeMultiplier from 1 to 0 over time seconds with an ease-in curve; nothing here
    /// raises it again.
    /// </summary>
    public void FadeOutSounds(float time)
    {
        LeanTween.value(gameObject, 1f, 0f, time).setOnUpdate((float value) =>
        {
            volumeMultiplier = value;

        }).setEaseInQuad();
    }

    void OnDisable()
    {
        // The instances' objects are destroyed, so the next OnEnable creates fresh ones.
        if (moveAirSoundSource)
            Destroy(moveAirSoundSource.gameObject);

        if (tensionSoundSource)
            Destroy(tensionSoundSource.gameObject);

        if (dragSoundSource)
            Destroy(dragSoundSource.gameObject);
    }

    /// <summary>
    /// The spline is refreshed before the sounds read the chain state.
    /// </summary>
    void LateUpdate ()
    {
        RefreshLine();
        UpdateSound();
    }

    /// <summary>
    /// Smoothed values kept between frames.
    /// </summary>
    float avgMovement;
    float avgReactionForce;

    void UpdateSound()
    {
        // Sound is placed midway between the two end items.
        soundPosition.transform.position = Vector3.Lerp(startItem.transform.position, endItem.transform.position, .5f);

        float _avgMovement = 0;
        float _avgReactionForce = 0;
        float _numCollisions = 0;

        for (int i = 0; i < cableItems.Count; i++)
        {
            // Sums each item's speed; the first item has no hinge after CreateElement, so at most
            // Count-1 items add a reaction force.
            _avgMovement += cableItems[i].rb2d.velocity.magnitude;

            if (cableItems[i].hingeJoint2D)
                _avgReactionForce += cableItems[i].hingeJoint2D.GetReactionForce(.2f).magnitude;

            if (cableItems[i].isColliding)
                _numCollisions++;
        }

        // Count is at least one after CreateInbetweens; the force divisor matches the hinge count,
        // with Max(1, …) guarding a one-item chain.
        _avgMovement /= cableItems.Count;
        _avgReactionForce /= Mathf.Max(1, cableItems.Count - 1);

        // Each frame the averages move deltaTime*5 of the way toward the new sample, about 8% per
        // frame at 60 fps.
        avgMovement = Mathf.Lerp(avgMovement, _avgMovement, Time.deltaTime * 5f);
        avgReactionForce = Mathf.Lerp(avgReactionForce, _avgReactionForce, Time.deltaTime * 5f);

        if (dragSoundSource)
        {
            // Drag is heard only with contacts; e.g. avgMovement 5 and 2 colliding items give 0.5
            // * 0.5 = 0.25 volume (times volumeMultiplier) and pitch 1.25.
            dragSoundSource.audioSource.volume =
                Mathf.Lerp(0f, 1f, Mathf.InverseLerp(0, 10f, avgMovement)) *
                Mathf.InverseLerp(0, 4f, _numCollisions) *
                volumeMultiplier;

            dragSoundSource.audioSource.pitch =
                Mathf.Lerp(0.5f, 2f, Mathf.InverseLerp(0, 10f, avgMovement));
        }

        if (moveAirSoundSource)
        {
            // Air noise is capped at 0.1 volume, reached at avgMovement 20.
            moveAirSoundSource.audioSource.volume =
                Mathf.Lerp(0f, 0.1f, Mathf.InverseLerp(0, 20f, avgMovement)) *
                volumeMultiplier;

            moveAirSoundSource.audioSource.pitch =
                Mathf.Lerp(0.5f, 1.5f, Mathf.InverseLerp(0, 20f, avgMovement));
        }

        if (tensionSoundSource)
        {
            // Tension is silent below an average force of 120 and loudest (0.5) at 200; e.g. 160
            // gives volume 0.25 and pitch 1.0.
            tensionSoundSource.audioSource.volume =
                Mathf.Lerp(0f, 0.5f, Mathf.InverseLerp(120, 200f, avgReactionForce))
                * volumeMultiplier;

            tensionSoundSource.audioSource.pitch =
                Mathf.Lerp(0.5f, 1.5f, Mathf.InverseLerp(120, 200f, avgReactionForce));
        }
    }    

    /// <summary>
    /// Update the geometry of the spline mesh
    /// according to the positions of the items in between.
    /// </summary>
    public void RefreshLine()
    {
        // Update spline geometry from item positions

        {
            // One point per used item plus the two visual ends; e.g. 10 items and no ignores give
            // 9 + 2 = 11 points, with items 0..8 filling points 1..9.
            int lineSegmentCount = (cableItems.Count-1) - ignoredPointCountAtEnd - ignoredPointCountAtStart + 2;

            // Points are only appended here, so the spline keeps at least as many points as the
            // largest count seen.
            while(line.Spline.GetPointCount() < lineSegmentCount)
                line.Spline.AppendPoint(Vector3.zero, BaseSpline.SplinePointType.Corner, Vector3.zero, Vector3.zero);

            // Point 0 is reserved for the visual start.
            int startOffset = 1;

            for (int i = 0; i < cableItems.Count - 1 - ignoredPointCountAtStart - ignoredPointCountAtEnd; i++)
            {
                // Item world positions are converted into the spline's local space.
                line.Spline.m_points[i+startOffset].m_point = line.transform.InverseTransformPoint
                (
                    cableItems[i+ignoredPointCountAtEnd].transform.position
                );

                line.Spline.m_points[i+startOffset].m_type = BaseSpline.SplinePointType.Corner;
            }

            Vector3 visualStartPos = overrideVisualStart ? overrideVisualStart.position : visualStart.position;
            Vector3 visualStartDir = overrideVisualStart ? overrideVisualStart.right : visualStart.right;

            line.Spline.m_points[0].m_point = line.transform.InverseTransformPoint(visualStartPos);
            line.Spline.m_points[0].m_type = BaseSpline.SplinePointType.AutoSmooth;
            // The outgoing tangent follows the start attachment's right axis.
            line.Spline.m_points[0].m_nextctrl = visualStartDir * startTangentLength;

            // The point at this index gets a tangent along the segment to the next point, with a
            // half-length tangent pointing back.
            if(ignoredPointCountAtEnd > 0)
            {
                Vector3 normal = line.Spline.m_points[ignoredPointCountAtEnd+1].m_point -  line.Spline.m_points[ignoredPointCountAtEnd].m_point;
                line.Spline.m_points[ignoredPointCountAtEnd].m_type = BaseSpline.SplinePointType.AutoSmooth;
                line.Spline.m_points[ignoredPointCountAtEnd].m_nextctrl = normal * startTangentLength;
                line.Spline.m_points[ignoredPointCountAtEnd].m_prevctrl = -normal * startTangentLength * .5f;
            }

            Vector3 visualEndPos = overrideVisualEnd ? overrideVisualEnd.position : visualEnd.position;
            Vector3 visualEndDir = overrideVisualEnd ? overrideVisualEnd.right : visualEnd.right;

            line.Spline.m_points[lineSegmentCount-1].m_point = line.transform.InverseTransformPoint(visualEndPos);
            line.Spline.m_points[lineSegmentCount-1].m_type = BaseSpline.SplinePointType.AutoSmooth;
            // The incoming tangent of the last point follows the end attachment's right axis.
            line.Spline.m_points[lineSegmentCount-1].m_prevctrl = visualEndDir * endTangentLength;

            // Mirrors the block above near the far end, with the tangent directions reversed.
            if(ignoredPointCountAtStart > 0)
            {
                Vector3 normal = line.Spline.m_points[lineSegmentCount-1 - ignoredPointCountAtStart - 1].m_point -  line.Spline.m_points[lineSegmentCount-1- ignoredPointCountAtStart].m_point;
                line.Spline.m_points[lineSegmentCount-1 - ignoredPointCountAtStart].m_type = BaseSpline.SplinePointType.AutoSmooth;
                line.Spline.m_points[lineSegmentCount-1 - ignoredPointCountAtStart].m_nextctrl = -normal * endTangentLength;
                line.Spline.m_points[lineSegmentCount-1 - ignoredPointCountAtStart].m_prevctrl = normal * endTangentLength * .5f;
            }

            // Built here so the Length used for the noise below is current.
            line.Spline.Build();

            // The offset is an integer from 0 to 99 because Random.Range gets int arguments; each
            // regeneration moves the noise pattern.
            if (noiseValues == null || noiseValues.Length != line.Spline.m_points.Count || noiseScale != noiseScaleInitialized)
            {
                // Create random numbers for noise
                float randomOffset = Random.Range(0, 100);

                noiseValues = new float[line.Spline.m_points.Count];
                for (int i = 0; i < noiseValues.Length; i++)
                {
                    // t runs from 0 to 1 over the points, so the Perlin input spans noiseScale
                    // times the spline length; e.g. Length 4 and noiseScale 0.5 span 2 units.
                    float t = Mathf.InverseLerp(0, noiseValues.Length-1, i);

                    noiseValues[i] = Mathf.PerlinNoise(t * noiseScale * line.Spline.Length + randomOffset, 0);
                    // Remaps Perlin's 0..1 output to -1..1.
                    noiseValues[i] = Mathf.Lerp(-1f, 1f, noiseValues[i]);
                }

                noiseScaleInitialized = noiseScale;
            }

            // Only interior points 1..count-2 move, so both visual ends stay fixed; point i+1 uses
            // noiseValues[i].
            for (int i = 0; i < lineSegmentCount-2; i++)
            {
                // Direction perpendicular to the point's outgoing control, in the XY plane.
                Vector3 normal = Vector3.Cross(line.Spline.m_points[i + 1].m_nextctrl, Vector3.forward).normalized;

                line.Spline.m_points[i + 1].m_point += normal * noiseValues[i] * noiseAmplitude;
            }

            // Rebuilt again so the displaced points take effect.
            line.Spline.Build();
        }
    }

    // Delete all items
    public void ClearInbetweens()
    {
        // DestroyImmediate removes the container and every spawned item under it at once.
        DestroyImmediate(generatedContainer.gameObject);
    }

    // Create a complete cable of cable items along the spline.
    public void CreateInbetweens()
    {
        CableItem prevCableItem = null;
        BezierSplineComponent line = GetComponent<BezierSplineComponent>();
        BaseSpline.SplineIterator iterator = line.Spline.GetIterator();
        // E.g. Length 2.3 and itemLength 0.5 give 4 items spaced 0.575; the iterator advances
        // before each item, so items sit at 0.575, 1.15, 1.725 and 2.3 and none at the spline's
        // start.
        int itemCount = Mathf.Max(1, Mathf.FloorToInt(line.Spline.Length / itemLength));
        float itemSpacing = line.Spline.Length / itemCount;

        for (int i = 0; i < itemCount; i++)
        {
            iterator.Iterate(itemSpacing);
            // Each new item is linked to the one before it.
            prevCableItem = CreateElement("CableItem " + (i + 1), prevCableItem, iterator.GetPosition(), itemSpacing);
            cableItems.Add(prevCableItem);
        }
    }

    // Creates an instance of the item that is inserted inbetween the two items defined by  startItem and endItem.
    CableItem CreateElement(string itemName, CableItem previousItem, Vector3 localPosition, float length)
    {
        GameObject element = Instantiate(inbetweenItemPrefab);
        element.name = itemName;
        element.transform.parent = generatedContainer;

        if(setLayerOfParent)
            element.layer = gameObject.layer;

        // The iterator position is in this object's local space.
        element.transform.position = transform.TransformPoint(localPosition);

        // Later items face away from the previous item and hinge at their back end, length units
        // left of the pivot, to it.
        if (previousItem)
        {
            Vector3 diff = element.transform.position - previousItem.transform.position;
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            element.transform.localRotation = Quaternion.Euler(0, 0, rot_z);

            HingeJoint2D joint = element.GetComponent<HingeJoint2D>();

            joint.anchor = Vector3.left * length;
            joint.connectedBody = previousItem.rb2d;
        }
        else
        {
            // The first item faces away from the start joint's world anchor and loses its own
            // joint; Awake joins it to startItem instead.
            Vector3 diff = element.transform.position - startItemJoint.transform.TransformPoint(startItemJoint.anchor);
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            element.transform.localRotation = Quaternion.Euler(0, 0, rot_z);

            HingeJoint2D joint = element.GetComponent<HingeJoint2D>();

            if (joint)
                Destroy(joint);
        }

        // The collider runs from the pivot back length units, so consecutive items meet end to
        // end.
        BoxCollider2D col = element.GetComponent<BoxCollider2D>();

        col.size = new Vector2(length, col.size.y);
        col.offset = new Vector2(-length/2, 0);

        return element.GetComponent<CableItem>();
    }

    /// <summary>
    /// Adds an entry to the component's Inspector context menu.
    /// </summary>
    [ContextMenu("Set Not Kinematic")]
    void SetNotKinematic()
    {
        SetKinematic(false);
    }

    /// <summary>
    /// Every chain item follows the flag, but ends that were kinematic in Awake are not touched.
    /// </summary>
    public void SetKinematic(bool kinematic)
    {
        for (int i = 0; i < cableItems.Count; i++)
            cableItems[i].GetComponent<Rigidbody2D>().isKinematic = kinematic;

        if(!startWasKinematic)
            startItem.GetComponent<Rigidbody2D>().isKinematic = kinematic;

        if(!endWasKinematic)
            endItem.GetComponent<Rigidbody2D>().isKinematic = kinematic;
    }

    private HingeJoint2D startItemJoint;
}
