/*
 * Keeps a reusable pool of sprite animators for crash, border and tire effects. Spawning takes the
 * first idle animator or creates one, then plays the clip at the given position. The
 * AnimationCompleted event hides the animator and returns it to the idle list. Each frame, every
 * animator is shifted down by the road speed so effects move with the scrolling road.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class AnimationPool : MonoBehaviour
{
    public tk2dSpriteAnimator AnimationPrefab;
    public string BorderBangClip;
    public string CrashBangClip;
    public string TiresClip;

    /// <summary>
    /// Idle animators only; _allAnimations holds every animator ever created and never shrinks.
    /// </summary>
    private List<tk2dSpriteAnimator> _animations;
    private List<tk2dSpriteAnimator> _allAnimations;
    
    void Awake()
    {
        _animations = new List<tk2dSpriteAnimator>();
        _allAnimations = new List<tk2dSpriteAnimator>();
        
        FillPool();
    }
    
    public tk2dSpriteAnimator SpawnCrashBang(Vector3 position)
    {
        return SpawnAnimation(CrashBangClip, position);
    }
    
    public tk2dSpriteAnimator SpawnBorderBang(Vector3 position)
    {
        return SpawnAnimation(BorderBangClip, position);
    }
    
    public tk2dSpriteAnimator SpawnTires(Vector3 position)
    {
        return SpawnAnimation(TiresClip, position);
    }
    
    private tk2dSpriteAnimator SpawnAnimation(string clip, Vector3 position)
    {
        if (_animations.Count == 0)
        {
            SpawnNewAnimation();
        }
        
        var animator = _animations[0];
        _animations.RemoveAt(0);
        
        animator.gameObject.SetActive(true);
        animator.Play(clip);
        animator.transform.position = position;
        return animator;
    }
    
    private void SpawnNewAnimation()
    {
        var animator = (tk2dSpriteAnimator)Instantiate(AnimationPrefab);
        animator.transform.parent = transform;
        animator.AnimationCompleted += OnAnimationComplete;
        // Routes the fresh animator through the completion handler so it starts hidden and idle,
        // ready for SpawnAnimation to take.
        OnAnimationComplete(animator, animator.CurrentClip);
        
        _allAnimations.Add(animator);
    }

    private void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        animator.gameObject.SetActive(false);
        _animations.Add(animator);
    }
    
    private void FillPool()
    {
        // Each call finds the idle list empty, because the previous animator is still playing, so
        // 30 animators get created, each playing at (0,0,100) until its clip completes.
        for (int i = 0; i < 30; i++)
        {
            SpawnCrashBang(Vector3.forward * 100f);
        }
    }

    private void Update()
    {
        int count = _allAnimations.Count;
        // Example: a speed of 5 with deltaTime 0.02 moves each animator 0.1 units down.
        float dif = -ScrollingRoad.Speed * Time.deltaTime;
        
        for (int i = 0; i < count; i++)
        {
            var pos = _allAnimations[i].transform.position;
            pos.y += dif;
            _allAnimations[i].transform.position = pos;
        }
    }
}
