using System.Collections.Generic;
using UnityEngine;

public class LaserControl : MonoBehaviour
{
    public ItemControl _itemControl;
    private WaitForSeconds addBlockDelay = new WaitForSeconds(0.1f);

    private void OnEnable() // 레이저 콜라이더가 켜졌을 때 블록 컨트롤 리스트 초기화
    {
        // Each laser firing collects a fresh set of blocks.
        _itemControl.blockControlPool.Clear();
    }

    private void OnTriggerEnter2D(Collider2D coll) // 콜라이더 충돌 시 충돌된 블록을 블록 컨트롤 리스트에 Add시킴
    {
        if (coll.tag == "Block")
        {
            StartCoroutine(AddBlockCoroutine(coll));
        }
    }

    private System.Collections.IEnumerator AddBlockCoroutine(Collider2D coll)
    {
        // Added after a 0.1 s delay, so blocks touched just before the item is hit may not be in
        // the list yet.
        yield return addBlockDelay;
        _itemControl.blockControlPool.Add(coll.GetComponent<BlockControl>());
    }
}
