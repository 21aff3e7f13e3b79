// Stand-in for 2D Toolkit (tk2d): sprites, text meshes, buttons and sprite animators. It draws
// nothing; it keeps the sprite names, texts and colours it is given, and a button sends its message.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData
{
}

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public Color color = new Color(1, 1, 1, 1);
    public tk2dSpriteDefinition CurrentSprite = new tk2dSpriteDefinition();

    public void SetSprite(string name)
    {
        CurrentSprite = new tk2dSpriteDefinition { name = name };
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
    public Color color = new Color(1, 1, 1, 1);
}

// A button: a click sends the method's message to the target while the item is enabled and active.
public class tk2dUIItem : MonoBehaviour
{
    public GameObject Target;
    public string Method;

    public void Click()
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            Target.SendMessage(Method);
        }
    }
}

public class tk2dSpriteAnimationClip
{
    public string name;
    public float length;
}

// Plays a clip from its library and raises AnimationCompleted once the clip's length has passed.
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] Library;
    private float _played;

    public event Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public void Play(string name)
    {
        CurrentClip = Array.Find(Library, c => c.name == name);
        _played = 0;
    }

    private void Update()
    {
        if (CurrentClip == null)
        {
            return;
        }
        _played += Time.deltaTime;
        if (_played >= CurrentClip.length)
        {
            var clip = CurrentClip;
            CurrentClip = null;
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, clip);
            }
        }
    }
}
