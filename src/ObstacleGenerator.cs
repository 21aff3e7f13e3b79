/*
 * Generates waves of traffic obstacles across a row of lanes, moves them vertically every frame
 * and recycles them through per-prefab pools. OnEnable clears leftovers and starts
 * GenerateTraffic, which builds a new block with GenerateBlock only when the live-obstacle counter
 * is zero. FixedUpdate raises OnObstaclePassed once per obstacle after it crosses 3 units in its
 * own direction of travel, and returns it to its pool past 41 units. Every obstacle must come from
 * GetObstacle and go back through DestroyObstacle exactly once, because the instance-to-prefab map
 * is keyed on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ObstacleGenerator : MonoBehaviour
{
    /// <summary>
    /// Distance along y at which a block's first row is placed, before per-lane speed rescaling.
    /// </summary>
    public const float LineLength = 40;

    /// <summary>
    /// Obstacles are recycled once they are farther than this past y = 0 in their direction of
    /// travel, one unit beyond the spawn distance.
    /// </summary>
    private const float LineLengthExtended = 41;

    /// <summary>
    /// Speed magnitudes of blocks and lanes stay between MinSpeed and this value.
    /// </summary>
    private const float MaxSpeed = 15;

    private const float MinSpeed = 8;

    /// <summary>
    /// Vertical gap between successive rows of one block.
    /// </summary>
    public const float BlockLineLength = 8;

    [Serializable]
    public class Line
    {
        [HideInInspector]
        public Obstacle Obstacle;
    }

    /// <summary>
    /// Starts with an empty handler so FixedUpdate can invoke it without a null check.
    /// </summary>
    public event Action OnObstaclePassed = () => { };

    public Obstacle[] ObstaclePrefabs;

    private CoinGenerator _coinGenerator;

    /// <summary>
    /// Counts spawned obstacles not yet recycled; GenerateTraffic waits for it to reach zero, so a
    /// new block starts only after the previous one has fully left.
    /// </summary>
    private int _obstaclesCount;

    private List<Obstacle> _obstacles;

    /// <summary>
    /// Inactive instances per prefab; GetObstacle takes from the end and DestroyObstacle appends.
    /// </summary>
    private Dictionary<Obstacle, List<Obstacle>> _prefabInstances;

    /// <summary>
    /// Maps each handed-out instance back to its prefab so DestroyObstacle knows which pool it
    /// returns to.
    /// </summary>
    private Dictionary<Obstacle, Obstacle> _objectsPrefab;
    
    private int _lineCount = 4;

    private void Awake()
    {
        _prefabInstances = new Dictionary<Obstacle, List<Obstacle>>();
        _objectsPrefab = new Dictionary<Obstacle, Obstacle>();
        _obstacles = new List<Obstacle>();

        // Clear and GenerateBlock call into this component, so the scene must contain a
        // CoinGenerator.
        _coinGenerator = FindObjectOfType<CoinGenerator>();

        SetLineCount(4);

        // Runs after the dictionaries exist, since pooling fills both maps.
        FillPool();
    }

    private void OnEnable()
    {
        // Unity calls OnEnable after Awake, so the pools exist here; re-enabling returns any
        // leftover obstacles and coins before traffic restarts.
        Clear();

        StartCoroutine(GenerateTraffic());
    }

    /// <summary>
    /// Preloads 30 instances of each prefab. All 30 are taken before any is returned, because
    /// returning each one at once would let GetObstacle hand back the same pooled instance every
    /// time.
    /// </summary>
    private void FillPool()
    {
        List<Obstacle> list = new List<Obstacle>(100);

        foreach (var prefab in ObstaclePrefabs)
        {
            for (int i = 0; i < 30; i++)
            {
                list.Add(GetObstacle(prefab));
            }
            foreach (var obstacle in list)
            {
                DestroyObstacle(obstacle);
            }

            list.Clear();
        }
    }

    /// <summary>
    /// Empties the live list from the front, returning each obstacle to its pool, then clears
    /// coins; the counter reset lets GenerateTraffic start a fresh block.
    /// </summary>
    public void Clear()
    {
        _obstaclesCount = 0;

        while (_obstacles.Count > 0)
        {
            DestroyObstacle(_obstacles[0]);
            _obstacles.RemoveAt(0);
        }
        _coinGenerator.Clear();
    }

    /// <summary>
    /// Centres the lanes on x = 0. With 4 lanes and LineWidth 4: -(4/2)*4 = -8, plus 2 for an even
    /// count gives -6, so lanes sit at -6, -2, 2, 6; with 3 lanes integer division gives -4, so
    /// lanes are -4, 0, 4.
    /// </summary>
    public void SetLineCount(int lineCount)
    {
        _lineCount = lineCount;
        LeftLineCenter = -(_lineCount / 2)*Player.LineWidth;
        if (_lineCount %2 ==0)
        {
            LeftLineCenter += Player.LineWidth/2;
        }
    }

    private float LeftLineCenter;
    /// <summary>
    /// Per-lane speeds for the current block, rebuilt by GenerateBlock and indexed by lane in
    /// SpawnObstacleWithLineSpeed.
    /// </summary>
    private float[] _lineSpeeds;
    
    private void Update()
    {
        for (int j = 0; j < _obstacles.Count; j++)
        {
            // Negative speed moves an obstacle down, positive moves it up.
            _obstacles[j].Transform.position += new Vector3(0, _obstacles[j].Speed * Time.deltaTime, 0);
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < _obstacles.Count; i++)
        {
            // Positions are read from the Rigidbody2D here, while Update moves the Transform.
            var pos = _obstacles[i].Rigidbody2D.position.y;
            if (!_obstacles[i].Passed)
            {
                // Multiplying by the speed sign lets one test cover both directions: a falling
                // obstacle passes at y < -3, a rising one at y > 3. Passed limits the event to
                // once per obstacle.
                if (Mathf.Sign(_obstacles[i].Speed) * pos > 3)
                {
                    _obstacles[i].Passed = true;
                    OnObstaclePassed();
                }
            }

            var sign = Mathf.Sign(_obstacles[i].Speed);
            if (sign * pos > LineLengthExtended)
            {
                DestroyObstacle(_obstacles[i]);
                _obstacles.RemoveAt(i);
                // Step back so the element shifted into slot i is not skipped.
                --i;
                _obstaclesCount--;
            }
        }
    }

    private IEnumerator GenerateTraffic()
    {
        while (true)
        {
            // The else branch does not yield, so if GenerateBlock spawned nothing it is called
            // again in the same frame until the counter is above zero.
            if (_obstaclesCount > 0)
            {
                yield return null;
            }
            else
            {
                GenerateBlock();
            }
        }
    }

    private void GenerateBlock()
    {
        // Reference speed for the block, negative (downward) with magnitude between 10.1 and 15.
        float speed = -Random.Range(MinSpeed+2.1f, MaxSpeed);
        // Lane speeds are drawn from this floor up to MaxSpeed; a block speed of -12 gives a floor
        // of 9.9, and the floor never drops below MinSpeed.
        float maxCarMinSpeed = Mathf.Max(-speed - 2.1000001f,MinSpeed);
        _lineSpeeds = new float[_lineCount];
        bool left = false;
        bool right = false;
        for (int i = 0; i < _lineCount; i++)
        {
            _lineSpeeds[i] = Random.Range(maxCarMinSpeed, MaxSpeed);
            // Each lane moves down or up with even odds; left and right only record which signs
            // occurred.
            if (Random.value> 0.5f)
            {
                right = true;
                _lineSpeeds[i] *= -1;
            }
            else
            {
                left = true;
            }
        }
        // If every lane got the same sign, flipping one random lane gives at least one lane per
        // direction when there are two or more lanes.
        if (!left || !right)
        {
            _lineSpeeds[Random.Range(0,_lineCount)] *= -1;
        }

        // Integer Random.Range excludes its maximum, so there are 1 to 39 passes.
        int iterations = Random.Range(1, (int) LineLength);
        // Lane index of the free path the rows are built around.
        int lastPosision = Random.Range(0, _lineCount);
        int posBlockCount = 0;

        for (int i = 0; i < iterations; i++)
        {
            int newPos = Random.Range(0, _lineCount);
            // When the new lane repeats the old one, 80% of the time it moves one lane left,
            // wrapping from lane 0 to the last lane.
            if (lastPosision == newPos && Random.value > 0.2f)
            {
                --newPos;
                if (newPos < 0)
                {
                    newPos = _lineCount-1;
                }
            }
            // The lines from min to max, between the old and new positions, are kept free below.
            int min = Mathf.Min(lastPosision, newPos);
            int max = Mathf.Max(lastPosision, newPos);

            for (int j = 0; j < _lineCount; j++)
            {
                if (j == lastPosision)
                {
                    continue;
                }

                // Every lane except the current free lane gets an obstacle with 80% odds, lane 1
                // with 95%. Row n sits at 40 + 8n, so rows go 40, 48, 56 and on.
                float chance = 0.2f;
                if (j == 1)
                {
                    chance = 0.05f;
                }

                if (Random.value > chance)
                {
                    SpawnObstacleWithLineSpeed(j, speed,  LineLength + posBlockCount * BlockLineLength);
                }
            }
            posBlockCount++;

            // When the free lane moves, a second row fills lanes outside the span being crossed,
            // with 60% odds (90% for lane 1).
            if (lastPosision != newPos)
            {
                for (int j = 0; j < _lineCount; j++)
                {
                    if (j >= min && j <= max)
                    {
                        continue;
                    }

                    float chance = 0.4f;
                    if (j == 1)
                    {
                        chance = 0.1f;
                    }

                    if (Random.value > chance)
                    {

                        SpawnObstacleWithLineSpeed(j, speed,  LineLength + posBlockCount * BlockLineLength);

                    }
                }
                posBlockCount++;
            }
            lastPosision = newPos;
        }
        // Coins start one row gap past the last row and move at the block speed.
        _coinGenerator.SpawnCoins(LineLength + posBlockCount * BlockLineLength, speed);
    }

    private void SpawnObstacleWithLineSpeed(int line, float speed,  float yPos)
    {
        // Rescales the distance so the obstacle reaches y = 0 at the same moment as one moving at
        // the block speed: yPos 40 at speed -12 gives time -3.33, so lane speed -9 gives y = 30
        // (falling) and +9 gives y = -30 (rising from below).
        float renormalizeTime = yPos / speed;
        yPos = renormalizeTime*_lineSpeeds[line];
        SpawnObstacle( line, _lineSpeeds[line], yPos);
    }

    private void SpawnObstacle(int line, float speed, float yPos)
    {
        int randomIndex = Random.Range(0, ObstaclePrefabs.Length);
        Obstacle obstacle = GetObstacle(ObstaclePrefabs[randomIndex]);
        // X is the lane centre plus random jitter within the prefab's MaxShifts.x; y gets jitter
        // within MaxShifts.y.
        Vector3 pos = new Vector3(LeftLineCenter + line * Player.LineWidth + Random.Range(-obstacle.MaxShifts.x, obstacle.MaxShifts.x), yPos + Random.Range(-obstacle.MaxShifts.y, obstacle.MaxShifts.y));
        obstacle.Transform.position = pos;
        obstacle.Speed = speed;
        // Pooled instances keep their old state, so Passed is reset here.
        obstacle.Passed = false;
        obstacle.gameObject.SetActive(true);
       
        _obstacles.Add(obstacle);
        _obstaclesCount++;

    }

    private Obstacle GetObstacle(Obstacle prefab)
    {
        Obstacle instance = null;
        List<Obstacle> pool;
        if  (_prefabInstances.TryGetValue(prefab, out pool) && pool.Count > 0)
        {
            // Taking from the end avoids shifting the list.
            instance = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            instance = Instantiate(prefab) as Obstacle;
            instance.Transform.parent = transform;
        }

        // Dictionary.Add throws if this instance is already registered, so an instance must be
        // returned before it is handed out again.
        _objectsPrefab.Add(instance, prefab);
        return instance;
    }

    private void DestroyObstacle(Obstacle instance)
    {
        instance.gameObject.SetActive(false);

        // The indexer throws KeyNotFoundException for an instance not obtained through
        // GetObstacle.
        var prefab = _objectsPrefab[instance];
        _objectsPrefab.Remove(instance);

        List<Obstacle> pool;
        // A prefab's pool is created the first time one of its instances is returned.
        if (!_prefabInstances.TryGetValue(prefab, out pool))
        {
            pool = new List<Obstacle>();
            _prefabInstances.Add(prefab, pool);
        }

        pool.Add(instance);
        
    }
}
