/*
 * Shows one tile of a sprite-sheet texture on a crate by shifting the material's texture offset.
 * UVIndexs lists the allowed tile numbers, and Index and mCurIndex are positions in that list,
 * which ChangeUV keeps equal. NextUV, LastUV and Tick all go through ChangeUV, and NextUV and
 * LastUV wrap at the ends of the list.
 */
using UnityEngine;

public class CrateUV : MonoBehaviour
{
    public int[] UVIndexs;
    public int Index;
    public bool RandomCeate = true;

    int mCurIndex;
    Renderer mThisRenderer;

    public int CurIndex { get { return mCurIndex; } }
	void Awake ()
    {
        mThisRenderer = gameObject.renderer;
        int index = Index;
        if (RandomCeate && UVIndexs.Length > 1)
        {
            // Integer Random.Range excludes its maximum, so every entry can be picked.
            index = Random.Range(0, UVIndexs.Length);
        }
        ChangeUV(index);
	}

    // Use this for initialization
    void Start()
    {
    }

    public void Tick()
    {
        // Reapplies Index when it was changed from outside since the last call.
        if (mCurIndex != Index)
        {
            ChangeUV(Index);
        }
    }

    public void ChangeUV(int index)
    {
        // An index past the end is ignored, and the current tile stays.
        if (index >= UVIndexs.Length)
        {
            return;
        }
        mCurIndex = index;
        Index = index;

        int i = UVIndexs[index];
        // Tiles run down columns of eight. Tile 10 gives column 10/8 = 1, so x = 0.25, and row
        // 10%8 = 2, so y = 1 - 0.25 = 0.75.
        float x = (i / 8) * 0.25f;
        float y = 1 - (i % 8) * 0.125f;
        mThisRenderer.material.mainTextureOffset = new Vector2(x, y);
    }

    public void NextUV()
    {
        int index = mCurIndex + 1;
        if (index >= UVIndexs.Length)
        {
            index = 0;
        }
        ChangeUV(index);
    }

    public void LastUV()
    {
        int index = mCurIndex - 1;
        if (index < 0)
        {
            index = UVIndexs.Length - 1;
        }
        ChangeUV(index);
    }
}
