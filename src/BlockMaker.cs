/*
 * Builds each new row and then moves the board with blockBoxMove between turns. MakeBlock resets
 * the shooter and shuffles the eight spawn cells. In mode 0 it then fills them with numbered
 * blocks, sometimes a coin, and empty blocks. MakeBlockCoroutine clears what sits below y -0.63
 * and places x blocks and items on empty cells via MakeXBlock. It then parents the board to
 * blockBoxMove for 0.6 s, hands control back to the shooter and saves. Revive lifts the board,
 * drops objects above y 3.5 in mode 0 and starts a new row. Objects come from GameManager's static
 * pools, each taken as the first inactive entry.
 */
using UnityEngine;
using System.Collections;

public class BlockMaker : MonoBehaviour {

    public Transform blockBox;
    public Transform blockBoxMove;
    public Transform objectBox;
    /// <summary>
    /// Spawn cells of one row, indexed through blockMakeNum, so at least blockCount entries are
    /// needed.
    /// </summary>
    public Transform[] makePos;
    public ShooterManager _shooterManager;
    public GameManager _gameManager;
    public StageManager _stageManager;

    /// <summary>
    /// Shuffled cell order; after BlockMakeNumSet it holds each value from 0 to blockCount - 1
    /// exactly once.
    /// </summary>
    public int[] blockMakeNum;
    int randomint;
    int blockMakeCountNum;
    /// <summary>
    /// Row width, used both as the number of cells and as the unfilled marker in BlockMakeNumSet.
    /// </summary>
    int blockCount = 8;

    WaitForSeconds makeBlockDelay = new WaitForSeconds(0.6f);
    WaitForSeconds xBlockMakeDelay = new WaitForSeconds(0.4f);

    // 블럭 아이템 갯수
    public int[] xBlockMakeNum;
    /// <summary>
    /// Mode 0 rolls from MakeXBlock; items take the shuffled cells right after the x blocks.
    /// </summary>
    int xBlockCount;
    int itemCount;

    WaitForSeconds reviveDelay = new WaitForSeconds(0.02f);

    /// <summary>
    /// Builds a random permutation by rejection: every slot starts at blockCount, and each value i
    /// goes to a random slot still holding that marker, retrying on taken slots. The last value can
    /// need several retries but always lands, since exactly one free slot remains.
    /// </summary>
    void BlockMakeNumSet()
    {
        blockMakeNum = new int[blockCount];
        for (int i = 0; i < blockCount; i++)
        {
            blockMakeNum[i] = blockCount;
        }
        

        for(int i = 0; i < blockCount; i++)
        {
            randomint = Random.Range(0, blockCount);

            while(true)
            {
                if (blockMakeNum[randomint] == blockCount)
                {
                    blockMakeNum[randomint] = i;
                    break;
                }
                else
                {
                    randomint = Random.Range(0, blockCount);
                }
            }
        }        

    }

    public void MakeBlock()
    {
        _shooterManager.StopShoot();
        _shooterManager.shootAble = false;
        _shooterManager.speedUpButton.SetActive(false);

        // The shooter and its launch point return to ballBack[0] before the new row appears.
        _shooterManager.shootPos = _shooterManager.ballBack[0].transform.position;
        _shooterManager.transform.position = _shooterManager.ballBack[0].transform.position;
        _shooterManager.shooter.position = _shooterManager.ballBack[0].transform.position;

        BlockMakeNumSet();
        // Rows get four numbered blocks once score exceeds 323, three otherwise.
        if(_gameManager.score - 123 > 200)
        {
            blockMakeCountNum = 4;
        }
        else
        {
            blockMakeCountNum = 3;
        }

        if(_gameManager.gameMode == 0)
        {
            for (int i = 0; i < blockMakeCountNum; i++)
            {
                for (int j = 0; j < GameManager.blockPool.Count; j++)
                {
                    if (!GameManager.blockPool[j].activeSelf)
                    {
                        // Blocks take the first blockMakeCountNum shuffled cells; if the block
                        // pool has no inactive entry, that cell gets no block.
                        GameManager.blockPool[j].transform.position = makePos[blockMakeNum[i]].position;
                        GameManager.blockPool[j].SetActive(true);
                        break;
                    }
                }
            }

            // 코인 배치
            if (Random.Range(0, 3) == 0)
            {
                for (int i = 0; i < GameManager.coinPool.Count; i++)
                {
                    if (!GameManager.coinPool[i].activeSelf)
                    {
                        // The coin takes the shuffled cell right after the blocks, index 3 or 4,
                        // which is still within the eight cells.
                        GameManager.coinPool[i].transform.position = makePos[blockMakeNum[blockMakeCountNum]].position;
                        GameManager.coinPool[i].SetActive(true);
                        break;
                    }
                }
                // Counting the coin's cell makes the empty fill start after it. That fill runs up
                // to blockCount, the row width.
                blockMakeCountNum++;
            }

            // 나머지 칸 빈블럭 배치
            for (int i = blockMakeCountNum; i < blockCount; i++)
            {
                // Every remaining cell gets an empty block; MakeXBlock later uses active empty
                // blocks as spots for x blocks and items.
                for (int j = 0; j < GameManager.emptyBlockPool.Count; j++)
                {
                    if (!GameManager.emptyBlockPool[j].activeSelf)
                    {
                        GameManager.emptyBlockPool[j].transform.position = makePos[blockMakeNum[i]].position;
                        GameManager.emptyBlockPool[j].SetActive(true);
                        break;
                    }
                }
            }
        }
        // In other modes no row is placed here, but the coroutine still runs its shared steps.
        StartCoroutine("MakeBlockCoroutine");
    }

    public void StopMakeBlock()
    {
        // Cancels a pending row move or revive lift and hides the mover.
        StopCoroutine("MakeBlockCoroutine");
        StopCoroutine("ReviveCoroutine");
        blockBoxMove.gameObject.SetActive(false);
        blockBoxMove.position = Vector2.zero;
        blockBox.SetParent(objectBox);
    }

    IEnumerator MakeBlockCoroutine()
    {
        // Item buttons stay hidden until the new row has settled.
        _gameManager.itemUseButtonBox.SetActive(false);

        // Runs before MakeXBlock, so empty blocks below y -0.63 are gone before candidate cells
        // are gathered.
        EmptyBlockFalse();

        MakeXBlock();

        yield return xBlockMakeDelay;

        blockBoxMove.gameObject.SetActive(true);
        // SetParent keeps world position by default, so the board starts where it is and then
        // follows blockBoxMove during the 0.6 s wait.
        blockBox.SetParent(blockBoxMove);
        _gameManager.BlockDownSoundPlay();
        yield return makeBlockDelay;

        
        // Detaching before blockBoxMove is zeroed keeps the board where the move left it.
        blockBox.SetParent(objectBox);
        // Colliders are set only after the move, so the y 3.5 test sees final positions.
        BlockColliderOn();

        blockBoxMove.gameObject.SetActive(false);
        blockBoxMove.position = Vector2.zero;
        _shooterManager.ShootAbleSet(true);

        // itemControlPool and itemPool are read with one index, so they must list the same items
        // in the same order.
        for (int i = 0; i < GameManager.itemControlPool.Count; i++)
        {
            if (GameManager.itemPool[i].activeSelf)
            {
                GameManager.itemControlPool[i].LaserColliderOn();
            }
        }

        _gameManager.itemUseButtonBox.SetActive(true);

        _shooterManager.cancelOff.SetActive(false);
        _shooterManager.cancelOn.SetActive(false);
        // Saving comes last, after shooting is re-enabled and the board has settled.
        _gameManager.SaveGame();

    }

    void BlockColliderOn()
    {
        // blockControlPool and blockPool are likewise read in step by index.
        for (int i = 0; i < GameManager.blockControlPool.Count; i++)
        {
            if (GameManager.blockPool[i].activeSelf)
            {
                
                if (GameManager.blockPool[i].transform.position.y < 3.5f)
                {
                    GameManager.blockControlPool[i]._boxCollider.enabled = true;
                }
                else
                {
                    GameManager.blockControlPool[i]._boxCollider.enabled = false;
                }
            }
        }
    }

    void EmptyBlockFalse()
    {
        for (int i = 0; i < GameManager.emptyBlockPool.Count; i++)
        {
            if (GameManager.emptyBlockPool[i].activeSelf)
            {
                // Only active empty blocks and coins are checked; those below y -0.63 are dropped.
                if(GameManager.emptyBlockPool[i].transform.position.y < -0.63f)
                {
                    GameManager.emptyBlockPool[i].SetActive(false);
                }
            }
        }

        for (int i = 0; i < GameManager.coinPool.Count; i++)
        {
            if (GameManager.coinPool[i].activeSelf)
            {
                if (GameManager.coinPool[i].transform.position.y < -0.63f)
                {
                    GameManager.coinPool[i].SetActive(false);
                }
            }
        }
    }

    public void Restart()
    {
        // Mode 0 continues with a fresh row; mode 1 restarts the stage through StageModeStart with
        // stageNum - 1.
        if(_gameManager.gameMode == 0)
        {
            MakeBlock();
            // 뒤로가기
            _gameManager._uiManager.openWindow = 1;
        }else if(_gameManager.gameMode == 1)
        {
            _stageManager.StageModeStart(_stageManager.stageNum - 1);
        }

        _gameManager.startGame = true;

    }

    public void MakeXBlock()
    {
        // Last turn's x blocks and items leave through their own Out before new ones are placed.
        for (int i = 0; i < GameManager.xBlockPool.Count; i++)
        {
            if (GameManager.xBlockPool[i].activeSelf)
            {
                GameManager.xBlockControlPool[i].Out();
            }
        }

        // 아이템 제거
        for (int i = 0; i < GameManager.itemPool.Count; i++)
        {
            if (GameManager.itemPool[i].activeSelf)
            {
                GameManager.itemControlPool[i].Out();
            }
        }

        // Gathers candidate cells: every active empty block in mode 0, only those below y 3.5 in
        // mode 1.
        GameManager.emptyBlockOnPool.Clear();
        if (_gameManager.gameMode == 0)
        {
            for (int i = 0; i < GameManager.emptyBlockPool.Count; i++)
            {
                if (GameManager.emptyBlockPool[i].activeSelf)
                {
                    GameManager.emptyBlockOnPool.Add(GameManager.emptyBlockPool[i]);
                }
            }
        }
        else if (_gameManager.gameMode == 1)
        {
            for (int i = 0; i < GameManager.emptyBlockPool.Count; i++)
            {
                if (GameManager.emptyBlockPool[i].activeSelf)
                {
                    if (GameManager.emptyBlockPool[i].transform.position.y < 3.5f)
                    {
                        GameManager.emptyBlockOnPool.Add(GameManager.emptyBlockPool[i]);
                    }
                }

            }
        }

        // Same rejection shuffle as BlockMakeNumSet, using the candidate count as the unfilled
        // marker; with no candidates the array is empty and nothing is placed.
        xBlockMakeNum = new int[GameManager.emptyBlockOnPool.Count];
        for (int i = 0; i < GameManager.emptyBlockOnPool.Count; i++)
        {
            xBlockMakeNum[i] = GameManager.emptyBlockOnPool.Count;
        }

        for (int i = 0; i < GameManager.emptyBlockOnPool.Count; i++)
        {
            randomint = Random.Range(0, GameManager.emptyBlockOnPool.Count);

            while (true)
            {
                if (xBlockMakeNum[randomint] == GameManager.emptyBlockOnPool.Count)
                {
                    xBlockMakeNum[randomint] = i;
                    break;
                }
                else
                {
                    randomint = Random.Range(0, GameManager.emptyBlockOnPool.Count);
                }
            }
        }

        if (_gameManager.gameMode == 0)
        {
            // Range(3, 6) yields 3 to 5, plus one per ten shots: at 35 shots this gives 6 to 8. A
            // value above 7 becomes 4 or 5 one time in three, else 7; a value of 6 or 7 becomes 3
            // or 4 one time in three.
            xBlockCount = Random.Range(3, 6) + _shooterManager.shootCountInt / 10;
            if (xBlockCount > 7)
            {
                if (Random.Range(0, 3) == 0)
                {
                    xBlockCount = Random.Range(4, 6);
                }
                else
                {
                    xBlockCount = 7;
                }
            }
            else if (xBlockCount > 5)
            {
                if (Random.Range(0, 3) == 0)
                {
                    xBlockCount = Random.Range(3, 5);
                }
            }

            // Early turns override the roll: 1 or 2 x blocks under 3 shots, 1 to 3 under 5 shots.
            if (_shooterManager.shootCountInt < 3)
            {
                xBlockCount = Random.Range(1, 3);
            }
            else if (_shooterManager.shootCountInt < 5)
            {
                xBlockCount = Random.Range(1, 4);
            }

            for (int i = 0; i < xBlockCount; i++)
            {
                for (int j = 0; j < GameManager.xBlockPool.Count; j++)
                {
                    if (!GameManager.xBlockPool[j].activeSelf)
                    {
                        // With fewer candidate cells than requested, the extra x blocks are
                        // skipped; each i still looks at only one inactive pool object.
                        if (i < xBlockMakeNum.Length)
                        {
                            if (xBlockMakeNum[i] < GameManager.emptyBlockOnPool.Count)
                            {
                                GameManager.xBlockPool[j].transform.position = GameManager.emptyBlockOnPool[xBlockMakeNum[i]].transform.position;
                                GameManager.xBlockPool[j].SetActive(true);
                            }
                        }
                        break;
                    }
                }
            }

            // One or two items plus one per twelve shots, none under 5 shots, capped at 5: at 30
            // shots, 3 or 4.
            itemCount = Random.Range(1, 3) + _shooterManager.shootCountInt / 12;

            if(_shooterManager.shootCountInt < 5)
            {
                itemCount = 0;
            }

            if (itemCount > 5)
            {
                itemCount = 5;
            }
          

            // Items use the shuffled cells after the x blocks, so an item and an x block never
            // share a cell.
            for (int i = xBlockCount; i < xBlockCount + itemCount; i++)
            {
                for (int j = 0; j < GameManager.itemPool.Count; j++)
                {
                    if (!GameManager.itemPool[j].activeSelf)
                    {
                        if (i < xBlockMakeNum.Length)
                        {
                            if (xBlockMakeNum[i] < GameManager.emptyBlockOnPool.Count)
                            {
                                GameManager.itemPool[j].transform.position = GameManager.emptyBlockOnPool[xBlockMakeNum[i]].transform.position;
                                GameManager.itemPool[j].SetActive(true);
                            }
                        }
                        break;
                    }
                }
            }
        }
        else if (_gameManager.gameMode == 1)
        {
            // Mode 1 takes both counts from StageManager instead of rolling them.
            for (int i = 0; i < _stageManager.xBlockCount; i++)
            {
                for (int j = 0; j < GameManager.xBlockPool.Count; j++)
                {
                    if (!GameManager.xBlockPool[j].activeSelf)
                    {
                        if (i < xBlockMakeNum.Length)
                        {
                            if (xBlockMakeNum[i] < GameManager.emptyBlockOnPool.Count)
                            {
                                GameManager.xBlockPool[j].transform.position = GameManager.emptyBlockOnPool[xBlockMakeNum[i]].transform.position;
                                GameManager.xBlockPool[j].SetActive(true);
                            }
                        }
                        break;
                    }
                }
            }
            for (int i = _stageManager.xBlockCount; i < _stageManager.xBlockCount + _stageManager.itemCount; i++)
            {
                for (int j = 0; j < GameManager.itemPool.Count; j++)
                {
                    if (!GameManager.itemPool[j].activeSelf)
                    {
                        if (i < xBlockMakeNum.Length)
                        {
                            if (xBlockMakeNum[i] < GameManager.emptyBlockOnPool.Count)
                            {
                                GameManager.itemPool[j].transform.position = GameManager.emptyBlockOnPool[xBlockMakeNum[i]].transform.position;
                                // Stage item types are read in order, offset by the x block count,
                                // so the first item gets itemNum[0].
                                GameManager.itemControlPool[j].itemNum = _stageManager.itemNum[i - _stageManager.xBlockCount];
                                GameManager.itemPool[j].SetActive(true);
                            }
                        }
                        break;
                    }
                }
            }
        }
        
    }

    public void Revive()
    {
        _shooterManager.shootAble = false;
        _gameManager.ReviveSoundPlay();
        StartCoroutine("ReviveCoroutine");
    }

    IEnumerator ReviveCoroutine()
    {
        // 33 steps of 0.1 lift the board 3.3 units, each step waiting at least 0.02 s.
        for (int i = 0; i < 33; i++)
        {
            blockBox.transform.position += Vector3.up * 0.1f;
            yield return reviveDelay;
        }
        // Rounding to two decimals removes float drift from the repeated adds; multiplying
        // Vector3.up by y also sets x and z to zero.
        blockBox.transform.position = Vector3.up * (float)System.Math.Round(blockBox.transform.position.y, 2);

        // In mode 0, anything still above y 3.5 after the lift is deactivated.
        if (_gameManager.gameMode == 0)
        {
            for (int i = 0; i < GameManager.blockPool.Count; i++)
            {
                if (GameManager.blockPool[i].activeSelf)
                {
                    if (GameManager.blockPool[i].transform.position.y > 3.5f)
                    {
                        GameManager.blockPool[i].SetActive(false);
                    }
                }
            }
            for (int i = 0; i < GameManager.emptyBlockPool.Count; i++)
            {
                if (GameManager.emptyBlockPool[i].activeSelf)
                {
                    if (GameManager.emptyBlockPool[i].transform.position.y > 3.5f)
                    {
                        GameManager.emptyBlockPool[i].SetActive(false);
                    }
                }
            }

            for (int i = 0; i < GameManager.coinPool.Count; i++)
            {
                if (GameManager.coinPool[i].activeSelf)
                {
                    if (GameManager.coinPool[i].transform.position.y > 3.5f)
                    {
                        GameManager.coinPool[i].SetActive(false);
                    }
                }
            }

            for (int i = 0; i < GameManager.itemPool.Count; i++)
            {
                if (GameManager.itemPool[i].activeSelf)
                {
                    if (GameManager.itemPool[i].transform.position.y > 3.5f)
                    {
                        GameManager.itemPool[i].SetActive(false);
                    }
                }
            }
        }

        // Shooting stays off here; MakeBlockCoroutine turns it back on once the new row has
        // settled.
        _shooterManager.ShootAbleSet(false);
        _gameManager.revive++;
        _gameManager.startGame = true;
        MakeBlock();
    }


}
