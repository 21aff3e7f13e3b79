/*
 * Moves the player car between lanes in response to taps and handles crashes. A tap on the left or
 * right half of the screen shifts the target lane by one and SwitchLine tweens the car there with
 * DOTween; steering past an outer lane runs a short tween to the road edge, a border bang and a
 * quick tween back into the outer lane. Touching an object tagged Obstacle stops steering, slides
 * the car down and raises OnFail. While a lane change runs, a coroutine leaves pairs of tire
 * marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Player : MonoBehaviour
{
    public event Action OnFail = () => { };

    public const float LineWidth = 4;
    public const float TiresWidth = 0.75f;
    /// <summary>
    /// Fraction of a lane the car overshoots past the outer lane; the edge tween lasts time * 0.5 /
    /// 1.5, a third of the normal duration.
    /// </summary>
    private const float BorderCrashPart = 0.5f;

    /// <summary>
    /// May briefly be -1 or _lineCount; SwitchLine treats those as border crashes and the crash
    /// handlers clamp it back.
    /// </summary>
    private int _line;

    private Transform _transform;
    /// <summary>
    /// Only one tween runs at a time; killing the previous one also keeps its OnComplete from
    /// firing.
    /// </summary>
    private Tweener _tweener;

    private AnimationPool _bangPool;
    private AudioManager _audioManager;

    private bool _crashed;

    private float _halfWidth;

    /// <summary>
    /// Reset puts the car at x = 0, between lanes for an even count, so the first Right tap moves
    /// to _defaultLine without incrementing. With 4 lanes that is x = 2, while a first Left tap
    /// goes to lane 1 at x = -2.
    /// </summary>
    private bool _firstSwitch;

    private IEnumerator _tiresCoroutine;

    private void Awake()
    {
        _transform = transform;

        _bangPool = FindObjectOfType<AnimationPool>();
        _audioManager = FindObjectOfType<AudioManager>();

        _halfWidth = GetComponent<BoxCollider2D>().size.x / 2;

        SetLineCount(4);
    }

    private int _lineCount;
    private int _defaultLine;
    private float LeftLineCenter;

    public void SetLineCount(int lineCount)
    {
        _lineCount=lineCount;
        // Same lane layout as ObstacleGenerator.SetLineCount; the car starts in lane _lineCount /
        // 2, lane 2 at x = 2 for 4 lanes.
        _defaultLine = _lineCount / 2;
        LeftLineCenter = -_defaultLine * LineWidth;
        if (_lineCount % 2 == 0)
        {
            LeftLineCenter += LineWidth / 2;
        }
        _line = _defaultLine;
        Vector3 position = transform.position;
        position.x = LeftLineCenter + _line * LineWidth;
        transform.position = position;
    }

    public void Reset()
    {
        _crashed = false;
        _tweener.Kill();
        _line = _defaultLine;

        Vector3 newPos = _transform.position;
        newPos.x = 0;
        newPos.y = 0;
        _transform.position = newPos;
        _firstSwitch = true;
    }

    private void Left()
    {
        if (_crashed)
        {
            return;
        }

        _line--;
        _firstSwitch = false;
        SwitchLine();
    }

    private void Right()
    {
        if (_crashed)
        {
            return;
        }

        if (_firstSwitch)
        {
            _firstSwitch = false;
        }
        else
        {
            _line++;
        }

        SwitchLine();
    }

    private void SwitchLine(float time = 0.5f)
    {
        _audioManager.PlaySteer();
        DisableTires();
        _tiresCoroutine = SpawnTires();
        StartCoroutine(_tiresCoroutine);
        _tweener.Kill();
        if (_line < 0)
        {
            // Left of lane 0: move linearly to half a lane beyond the leftmost centre, then
            // LeftBorderCrash bounces back.
            _tweener = _transform.DOMoveX(LeftLineCenter - LineWidth / 2, time * BorderCrashPart / (1 + BorderCrashPart)).
                SetEase(Ease.Linear).
                OnComplete(LeftBorderCrash);
        }
        else if(_line >= _lineCount)
        {
            // Right of the last lane: the same overshoot mirrored, to the outer centre plus half a
            // lane.
            _tweener = _transform.DOMoveX(LeftLineCenter + (_lineCount + BorderCrashPart - 1) * LineWidth, time * BorderCrashPart / ( 1 + BorderCrashPart)).
                SetEase(Ease.Linear).
                OnComplete(RightBorderCrash);
        }
        else
        {
            // OutBack overshoots slightly before settling; tire marks stop when it completes.
            _tweener = _transform.DOMoveX(LeftLineCenter + _line * LineWidth, time).
                SetEase(Ease.OutBack).
                OnComplete(DisableTires);
        }
    }

    private void LeftBorderCrash()
    {
        _audioManager.PlayBorderBang();
        Vector3 position = _transform.position;
        // The bang appears 0.875 units outside the car and shifted along -z.
        position.x -= 0.875f;
        _bangPool.SpawnBorderBang(position - Vector3.forward * 2);

        // Clamp to the edge lane and return in a third of the normal time, about 0.17 s.
        _line = 0;
        SwitchLine(time: 0.5f / 3f);
    }

    private void RightBorderCrash()
    {
        _audioManager.PlayBorderBang();
        Vector3 position = _transform.position;
        position.x += 0.875f;
        _bangPool.SpawnBorderBang(position - Vector3.forward );

        _line = (_lineCount - 1);
        SwitchLine(time: 0.5f / 3f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Obstacle"))
        {
            Fail();
            return;
        }
    }

    private void Fail()
    {
        _audioManager.PlayCrashBang();
        // Makes Left and Right ignore taps until Reset.
        _crashed = true;
        _tweener.Kill();
        // Moves 40 units at the road's scroll speed, so 40 / 24 ≈ 1.67 s.
        float time = 40 / ScrollingRoad.Speed;
        _tweener = _transform.DOMoveY(-40, time).
               SetEase(Ease.Linear);
        _bangPool.SpawnCrashBang(_transform.position - Vector3.forward * 2);
        OnFail();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Taps in the top 20% of the screen are ignored.
            if (Input.mousePosition.y > Screen.height*0.8f)
            {
                return;
            }

            if (Input.mousePosition.x < Screen.width / 2)
            {
                Left();
            }
            else
            {
                Right();
            }
        }
    }

    public void DisableTires()
    {
        // Repeated calls do nothing once the coroutine is cleared.
        if (_tiresCoroutine == null)
        {
            return;
        }

        StopCoroutine(_tiresCoroutine);
        _tiresCoroutine = null;
    }

    private IEnumerator SpawnTires()
    {
        // The first pair spawns at once since both start at zero; afterwards the wait grows 0.01 s
        // per pair up to 0.15 s, and subtracting the limit carries leftover time into the next
        // wait.
        float timeLimit = 0f;
        float time = timeLimit;

        while (true)
        {
            while (time < timeLimit)
            {
                time += Time.deltaTime;
                yield return null;
            }
            
            // Marks go 1.5 units along +z, 0.75 below the car and 0.75 to either side of its
            // centre.
            Vector3 pos = _transform.position + Vector3.forward * 1.5f;
            pos.y -= TiresWidth;
            _bangPool.SpawnTires(pos - Vector3.right * TiresWidth);
            _bangPool.SpawnTires(pos + Vector3.right * TiresWidth);

            time -= timeLimit;
            timeLimit += 0.01f;
            timeLimit = Math.Min(timeLimit, 0.15f);
        }
    }
}
