/*
 * Scrolls a tiled road sprite downward at a fixed speed and moves columns of roadside decoration
 * sprites with it, wrapping both so the road looks endless. Awake builds the decoration grid and
 * calls Reset, which picks a road description different from the last one when possible, swaps the
 * tile sprite and effect object, and reassigns decoration sprites. Update moves everything by
 * Speed each frame and re-rolls each decoration as it wraps to the top. Speed is public and also
 * sets how fast the crashed player slides back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ScrollingRoad : MonoBehaviour
{

    private const float TileSize = 6;
    public const float Speed = 24;
    private const float ObjectsVerticalShift = 22;
    private const float ObjectsXStartShift = 11;
    private const float ObjectsXEndShift = 15;
    private const float ObjectsStep = 2;

    [Serializable]
    public class RoadDescription
    {
        public string SpriteName;
        public string[] ObjectsNames;
        public GameObject Effect;
    }

    public RoadDescription[] Roads;

    private Transform _transform;

    private tk2dTiledSprite _sprite;

    private RoadDescription _road;

    private Transform _objectsRoot;

    private int _lastRandom = -1;

    private List<tk2dSprite> _objects = new List<tk2dSprite>();
    private List<Transform> _objectsTransforms = new List<Transform>();

    private void Awake()
    {
        _transform = transform;
        _sprite = GetComponent<tk2dTiledSprite>();

        // Decorations live under a separate root beside the road, 0.1 units along -z, so the
        // road's own wrapping does not move them.
        _objectsRoot = new GameObject("RoadObjects").transform;
        _objectsRoot.parent = _transform.parent;
        _objectsRoot.position = _transform.position - Vector3.forward * 0.1f;
        int tileCount = Mathf.FloorToInt(ObjectsVerticalShift);

        // 22 rows and floor(4 / 2) = 2 columns per side give 88 sprites, all created inactive.
        int rectsCount = Mathf.FloorToInt(Player.LineWidth / ObjectsStep);
        for (int i = 0; i < tileCount; i++)
        {
            for (int j = 0; j < rectsCount; j++)
            {
                tk2dSprite sprite = new GameObject("Object -" + j + ":" + i).AddComponent<tk2dSprite>();
                sprite.Collection = _sprite.Collection;
                sprite.gameObject.SetActive(false);
                _objects.Add(sprite);

                Transform spriteTransform = sprite.transform;
                spriteTransform.parent = _objectsRoot;
                // Left columns sit at x = -11 and -13, rows from y = -22 upward in steps of 2 to y
                // = 20.
                spriteTransform.localPosition = new Vector3(-ObjectsXStartShift - j * ObjectsStep, -ObjectsVerticalShift + i*ObjectsStep);
                _objectsTransforms.Add(spriteTransform);
            }

            for (int j = 0; j < rectsCount; j++)
            {
                tk2dSprite sprite = new GameObject("Object " + j + ":" + i).AddComponent<tk2dSprite>();
                sprite.Collection = _sprite.Collection;
                sprite.gameObject.SetActive(false);
                _objects.Add(sprite);

                Transform spriteTransform = sprite.transform;
                spriteTransform.parent = _objectsRoot;
                spriteTransform.localPosition = new Vector3(ObjectsXStartShift + j * ObjectsStep, -ObjectsVerticalShift + i * ObjectsStep);
                _objectsTransforms.Add(spriteTransform);
            }
        }
        Reset();
    }

    public void Reset()
    {
        if (_road != null && _road.Effect != null)
        {
            _road.Effect.SetActive(false);
        }

        int random = Random.Range(0, Roads.Length);
        // A repeat steps one index up or down with wrap-around; with 3 roads, a repeated 2
        // stepping up becomes 0. With one road the step wraps back to the same index.
        if (random == _lastRandom)
        {
            if (Random.value > 0.5f)
            {
                ++random;
            }
            else
            {
                --random;
            }

            if (random < 0)
            {
                random = Roads.Length - 1;
            }

            if (random >= Roads.Length)
            {
                random = 0;
            }
        }
        _lastRandom = random;

        _road = Roads[random];
        _sprite.SetSprite(_road.SpriteName);
        if (_road.Effect != null)
        {
            _road.Effect.SetActive(true);
        }

        bool hasObjects = _road.ObjectsNames != null && _road.ObjectsNames.Length > 0;
        for (int i = 0; i < _objects.Count; i++)
        {
            // Names are set without activating sprites, so decorations keep their visibility until
            // they wrap and SetRandomSprite decides.
            if (hasObjects)
            {
                string name = _road.ObjectsNames[Random.Range(0, _road.ObjectsNames.Length)];
                _objects[i].SetSprite(name);
            }
            else
            {
                _objects[i].gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        Vector3 position = _transform.position;
        position.y -= Speed * Time.deltaTime;

        // The tiled sprite repeats every TileSize units, so stepping back one tile keeps the
        // pattern continuous.
        if (position.y <= -TileSize)
        {
            position.y += TileSize;
        }

        _transform.position = position;

        for (int i = 0; i < _objectsTransforms.Count; i++)
        {
            Transform rect = _objectsTransforms[i];
            position = rect.position;
            position.y -= Speed * Time.deltaTime;
            // A decoration below -22 jumps up 44 units, the height of its 22-row column at spacing
            // 2, and gets a new random look.
            if (position.y < -ObjectsVerticalShift)
            {
                position.y += 2 * ObjectsVerticalShift;
                SetRandomSprite(_objects[i]);
            }
            rect.position = position;
        }
    }

    private void SetRandomSprite(tk2dSprite sprite)
    {
        // About 5% of wraps show a decoration; otherwise, or when the road has no object names, it
        // is hidden.
        if (Random.value > 0.95f && _road.ObjectsNames != null && _road.ObjectsNames.Length > 0)
        {
            sprite.gameObject.SetActive(true);
            string name = _road.ObjectsNames[Random.Range(0, _road.ObjectsNames.Length)];
            sprite.SetSprite(name);
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }
}
