/*
 * Owns the list of live blocks and the static Instance. It spawns blocks at random clear spots in
 * BlockZone, one every 0.05 s, or rebuilds them from saved data. It wires each block's hits to
 * ScoreManager and its destruction to RemoveBlock, which raises OnAllBlocksDestroyed when the list
 * empties. It also sums life, snapshots blocks for saving, damages every block in turn and picks a
 * random block for BallTracker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class BlocksData
{
    public List<BlockData> Blocks;

    public BlocksData()
    {
        Blocks = new List<BlockData>();
    }
}

public class BlockSpawner : MonoBehaviour
{
    /// <summary>
    /// Spots below this height are redrawn during placement.
    /// </summary>
    public static float BlockSpawnMinY = -10;
    public static BlockSpawner Instance;

    [SerializeField] private BoxCollider2D BlockZone;

    List<Block> _blocks;

    public event Action OnAllBlocksDestroyed;
    public event Action<int, double, int> OnAllBlocksCreated;

    private void Awake()
    {
        Instance = this;
        _blocks = new List<Block>();
    }

    void Start()
    {
        // The static radius is shared by every spawner; SetBlockRadius overwrites it for blocks
        // created afterwards.
        blockRadius = GameManager.GameSettings.BlocksSize;
    }

    public double GetTotalBlocksLife()
    {
        double life = 0;
        foreach (var block in _blocks)
        {
            life += block.GetLife();
        }

        return life;
    }

    public void DamageAllBlocks(Func<Block, double> damageMethod, float delay = 0)
    {
        StartCoroutine(DamageAllBlocksCoroutine(damageMethod, delay));
    }

    IEnumerator DamageAllBlocksCoroutine(Func<Block, double> damageMethod, float delay = 0)
    {
        // Iterating a copy matters because a lethal hit runs RemoveBlock, which edits the list
        // mid-loop, and the null check skips blocks destroyed since the copy was taken.
        foreach (var block in _blocks.ToArray())
        {
            if (block == null)
            {
                continue;
            }
            var damage = damageMethod(block);
            // Zero damage is skipped; with a delay, one block is handled per delay seconds, so the
            // batch spreads over time.
            if (damage > 0)
            {
                block.Damage(damage, false);
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
        }

        yield return null;
    }

    public void LoadBlocksFromData(BlocksData data)
    {
        if (data == null)
        {
            return;
        }
        foreach (var blockData in data.Blocks)
        {
            // Life and max life are restored separately, so damaged blocks keep their colour and
            // text.
            CreateBlockAtPositionWithLife(blockData.Position, blockData.Life, blockData.MaxLife);
        }
    }

    public static float blockRadius;

    public static void SetBlockRadius(float value)
    {
        blockRadius = value;
    }

    public void CreateBlocks(int count, double life)
    {
        StartCoroutine(BlockCreation(count, life, 0.05f));
    }

    public void DestroyAllBlocks()
    {
        foreach (var block in _blocks)
        {
            if (block)
            {
                // Destroy skips Block.DestroyBlock, so no OnBlockDestroyed or OnAllBlocksDestroyed
                // is raised here.
                Destroy(block.gameObject);
            }
        }
        _blocks.Clear();
    }

    IEnumerator BlockCreation(int count, double life, float interval)
    {
        int placed = 0;
        for (int i = 0; i < count; i++)
        {
            Vector3 randomPosition = GetRandomNonOverlappingPosition();
            // Zero marks a failed placement, so that block is skipped and placed can end below
            // count.
            if (randomPosition != Vector3.zero)
            {
                CreateBlockAtPositionWithLife(randomPosition, life, life);
                placed++;
            }

            // No wait follows the last block: 10 blocks take 9 waits, about 0.45 s.
            if (i < count - 1)
            {
                yield return new WaitForSeconds(interval);
            }
        }
        
        // Reports the requested count, the life given, and how many blocks actually fit.
        OnAllBlocksCreated?.Invoke(count, life, placed);
    }

    public BlocksData GetBlocksData()
    {
        BlocksData data = new BlocksData();

        foreach (var block in _blocks)
        {
            if (block == null)
            {
                continue;
            }
            var blockData = new BlockData()
                         {
                             Position = block.transform.position,
                             Life = block.GetLife(),
                             MaxLife = block.GetMaxLife()
                         };
            data.Blocks.Add(blockData);
        }

        return data;
    }

    Vector2 GetRandomNonOverlappingPosition()
    {

        // For example, a radius of 0.4 gives a size of 0.475.
        float size = blockRadius * 1.1875f;
        Vector3 newPos = BlockZone.bounds.GetRandomPosition(size);
        // Up to 500 redraws after the first draw.
        int retries = 500;
        while ((OverlapCircle(newPos, blockRadius) || newPos.y < BlockSpawnMinY) && retries-- > 0)
        {
            newPos = BlockZone.bounds.GetRandomPosition(size);
        }

        // Vector2.zero signals that no clear spot was found. The count drops below zero only when
        // the last retry's spot was also taken.
        if (retries < 0)
        {
            return Vector2.zero;
        }
        return newPos;
    }
    
    public bool PointIsInGame(Vector3 point)
    {
        return BlockZone.bounds.Contains(point);
    }

    void CreateBlockAtPositionWithLife(Vector3 position, double life, double maximumLife)
    {
        Block block = Instantiate(GameManager.GameSettings.BlockPrefab,
                                  position,
                                  Quaternion.Euler(0, 0, 0));
        
        block.transform.SetParent(transform, true);
        block.SetLife(life);
        block.SetMaximumLife(maximumLife);
        // The block's scale is set to the shared radius value.
        block.SetScale(blockRadius);
        
        // Each hit adds the damage actually dealt to the score.
        block.OnBlockHit += ScoreManager.Instance.IncrementScore;

        block.OnBlockDestroyed += RemoveBlock;
        _blocks.Add(block);
    }

    bool OverlapCircle(Vector2 center, float radius)
    {
        return _blocks.Select(b => Vector2.Distance(b.transform.position, center))
                      .Any(dist => dist <= radius + GameManager.GameSettings.BlocksSizeInterval);
    }

    void RemoveBlock(Block block, bool touched)
    {
        if (_blocks.Contains(block))
        {
            _blocks.Remove(block);
        }

        // Each removal that leaves the list empty raises the event.
        if (_blocks.Count == 0)
        {
            OnAllBlocksDestroyed?.Invoke();
        }
    }

    public void Stop()
    {
        // Clears the list without destroying the blocks and halts creation and batch-damage
        // coroutines.
        _blocks.Clear();
        StopAllCoroutines();
    }

    public Block GetRandomBlock()
    {
        // The int overload of Random.Range excludes its upper bound; an empty list gives null,
        // which BallTracker turns into no redirect.
        return _blocks.Count > 0 ? _blocks[Random.Range(0, _blocks.Count)] : null;
    }
}
