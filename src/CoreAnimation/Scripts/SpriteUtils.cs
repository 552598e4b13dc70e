/*
 * Screen-space helpers for sprites: visibility tests for points and rects against the viewport or
 * a pixel-sized screen, projection of sprites and bounds to screen rects, summing an animation's
 * frame offsets in world units, and carving screen regions beside a rect. GetScreenRect and its
 * helpers produce pixel rects of the kind the pixel tests and GetRect take.
 */
using UnityEngine;

public static class SpriteUtils {

    /// <summary>
    /// Normalized rect to viewport (which is normalized)
    /// </summary>
    public static bool IsRectVisible(Rect normalizedRectOnScreen)
    {
        // Visible means overlapping the 0 to 1 range on both axes, edges included; x from -0.5 to
        // 0 still counts.
        if (normalizedRectOnScreen.max.x < 0 || normalizedRectOnScreen.min.x > 1 || normalizedRectOnScreen.max.y < 0 || normalizedRectOnScreen.min.y > 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static bool IsWorldPointVisible(Vector3 point, Camera cam)
    {   
        // Only x and y of the viewport point are tested, inclusive at 0 and 1.
        var pt = cam.WorldToViewportPoint(point);
        if(pt.x < 0 || pt.x > 1 || pt.y < 0 || pt.y > 1)
        {
            return false;
        }
        return true;
    }

    public static bool IsPixelPointVisible(Vector3 point, float screenWidth, float screenHeight)
    {
        // Edges count as on screen, so x equal to screenWidth is visible.
        if (point.x < 0 || point.x > screenWidth || point.y < 0 || point.y > screenHeight)
        {
            return false;
        }

        return true;
    }

    public static bool IsPixelRectVisible(Rect rect, float screenWidth, float screenHeight)
    {
        if (rect.max.x < 0 || rect.min.x > screenWidth || rect.max.y < 0 || rect.min.y > screenHeight)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static Rect GetScreenRectFromBounds(Bounds worldBounds, Camera camera)
    {
        // Only the min and max corners are projected, and the rect is built from them in that
        // order.
        var min = camera.WorldToScreenPoint(worldBounds.min);
        var max = camera.WorldToScreenPoint(worldBounds.max);


        return Rect.MinMaxRect(min.x,min.y,max.x,max.y);
    }

    public static Rect GetScreenRect(SpriteRenderer spriteRenderer, Camera camera)
    {
        // With no sprite the result is a zero-size rect at the transform's screen position.
        if (spriteRenderer.sprite == null)
        {
            var screenPoint = camera.WorldToScreenPoint(spriteRenderer.transform.position);
            return new Rect(screenPoint.x, screenPoint.y, 0, 0);
        }

        // GetPadding's x, y, z and w are used as margins at the left, bottom, right and top, so
        // withPadding spans the sprite rect minus them.
        var padding = UnityEngine.Sprites.DataUtility.GetPadding(spriteRenderer.sprite);

        var spriteRect = spriteRenderer.sprite.rect;
        var withPadding = Rect.MinMaxRect(
            padding.x,
            padding.y,
            spriteRect.width - padding.z,
            spriteRect.height - padding.w);


        // pivot divided by rect.width times rect.width is just the pivot in pixels, so this moves
        // the origin to the pivot and keeps the size. A 64x64 sprite with pivot (32, 0) and
        // padding (4, 0, 4, 10) gives (4, 0)-(60, 54), then (-28, 0)-(28, 54), and at 32 pixels
        // per unit (-0.875, 0)-(0.875, 1.6875).
        withPadding.x -= (spriteRect.width * (spriteRenderer.sprite.pivot.x / spriteRenderer.sprite.rect.width));
        withPadding.y -= (spriteRect.height * (spriteRenderer.sprite.pivot.y / spriteRenderer.sprite.rect.height));

        var worldSpaceRect = new Rect(
            withPadding.x / spriteRenderer.sprite.pixelsPerUnit,
            withPadding.y / spriteRenderer.sprite.pixelsPerUnit,
            withPadding.width / spriteRenderer.sprite.pixelsPerUnit,
            withPadding.height / spriteRenderer.sprite.pixelsPerUnit
            );

        var minWorld = spriteRenderer.transform.TransformPoint(worldSpaceRect.min);
        var maxWorld = spriteRenderer.transform.TransformPoint(worldSpaceRect.max);

        return GetScreenRectFromWorldMinMax(minWorld, maxWorld, camera);
       
    }

    public static Rect GetScreenRectFromWorldMinMax(Vector3 min, Vector3 max, Camera camera)
    {
        // Corners are re-sorted after projection, so mirrored or rotated transforms still yield a
        // rect with positive size.
        var minScreen = camera.WorldToScreenPoint(min);
        var maxScreen = camera.WorldToScreenPoint(max);

        return Rect.MinMaxRect(
                Mathf.Min(minScreen.x,maxScreen.x), 
                Mathf.Min(minScreen.y, maxScreen.y),
                Mathf.Max(minScreen.x, maxScreen.x),
                Mathf.Max(minScreen.y, maxScreen.y));
    }

    public static Rect GetScreenRect(SpriteRenderer[] renderers, Camera camera)
    {
        // Needs at least one renderer; the result is the union of all their screen rects.
        Rect r = GetScreenRect(renderers[0],camera);
        for (int i=1;i<renderers.Length;i++) { 
            r = ExtendRect(r, GetScreenRect(renderers[i],camera));
        }
        return r;
    }

    public static Rect ExtendRect(Rect rect, Rect rect2)
    {
        // Setting max before min gives the union, since each setter moves only its own edges.
        rect.max = Vector2.Max(rect.max, rect2.max);
        rect.min = Vector2.Min(rect.min, rect2.min);
        return rect;
    }

    public static Vector3 GetAddedWorldOffsets(this SpriteAnimation anim, int startFrame = 0)
    {
        // An empty animation returns zero only for startFrame 0; any startFrame past the last
        // frame throws.
        if(startFrame == 0 && anim.frames.Count == 0)
        {
            return Vector3.zero;
        }

        Vector2 finalOffset = Vector2.zero;
        Vector2 lastOffset = Vector2.zero;

        if(startFrame > anim.frames.Count - 1)
        {
            throw new UnityException("start frame not in range");
        }

        for(int i=startFrame; i<anim.frames.Count; i++)
        {
            // Each pass adds the previous frame's offset and the last one is added after the loop,
            // so offsets a, b, c sum to a + b + c; frames without a sprite add zero.
            finalOffset += lastOffset;
            
            if(anim.frames[i].compoundSprite != null && anim.frames[i].compoundSprite.sprite)
            {
                lastOffset = (Vector2)TransformUtils.AnimationPixelsToWorld(anim.frames[i].offset, anim.frames[i].compoundSprite.sprite.pixelsPerUnit);
            }
            else
            {
                lastOffset = Vector2.zero;
            }
        }
        finalOffset += lastOffset;
        return finalOffset;
    }


    public static Rect GetRect(RectExtensionType type, Rect screenCoordRect)
    {
        // Regions use Screen.width and Screen.height at call time. Plain sides reach the screen
        // edges, Direct ones stay within the rect's band, and the AndOnScreen Below and Above ones
        // span one screen width from the rect's left edge. InsideHeight covers the full width at
        // the rect's height, and unknown types throw.
        switch(type)
        {
            case RectExtensionType.RightOf:
                return Rect.MinMaxRect(screenCoordRect.xMax, 0, Screen.width, Screen.height);
            case RectExtensionType.LeftOf:
                return Rect.MinMaxRect(0, 0, screenCoordRect.x, Screen.height);
            case RectExtensionType.Below:
                return Rect.MinMaxRect(0, 0, Screen.width, screenCoordRect.y);
            case RectExtensionType.Above:
                return Rect.MinMaxRect(0, screenCoordRect.yMax, Screen.width, Screen.height);

            case RectExtensionType.RightOfDirect:
                return Rect.MinMaxRect(screenCoordRect.xMax, screenCoordRect.min.y, Screen.width, screenCoordRect.yMax);
            case RectExtensionType.LeftOfDirect:
                return Rect.MinMaxRect(0, screenCoordRect.min.y, screenCoordRect.x, screenCoordRect.yMax);
            case RectExtensionType.BelowDirect:
                return Rect.MinMaxRect(screenCoordRect.xMin, 0, screenCoordRect.xMax, screenCoordRect.y);
            case RectExtensionType.AboveDirect:
                return Rect.MinMaxRect(screenCoordRect.xMin, screenCoordRect.yMax, screenCoordRect.xMax, Screen.height);

            case RectExtensionType.RightAndOnScreen:
                return Rect.MinMaxRect(screenCoordRect.xMax, 0, Screen.width, Screen.height);
            case RectExtensionType.LeftAndOnScreen:
                return Rect.MinMaxRect(0, 0, screenCoordRect.x, Screen.height);
            case RectExtensionType.BelowAndOnScreen:
                return Rect.MinMaxRect(screenCoordRect.xMin, 0, screenCoordRect.xMin + Screen.width, screenCoordRect.y);
            case RectExtensionType.AboveAndOnScreen:
                return Rect.MinMaxRect(screenCoordRect.xMin, screenCoordRect.yMax, screenCoordRect.xMin + Screen.width, Screen.height);
            case RectExtensionType.InsideHeight:
                return Rect.MinMaxRect(0, screenCoordRect.min.y, Screen.width, screenCoordRect.yMax);
            default: throw new UnityException();
        }
    }
}
