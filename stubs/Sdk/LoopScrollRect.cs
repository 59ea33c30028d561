// Stand-in for LoopScrollRect (qiankanglai; core in UnityEngine.UI, demo helpers in SG): a headless list that builds every cell.
// View setup: `LoopVerticalScrollRect(cellPrefab=@Prefabs/UI/RankItem) SG.InitOnStart` (or cellPrefab = a path to an `inactive`
// template in the view); cells go under `content` if set, else the child "Content" or "Viewport/Content", else the list itself.
// Each cell gets SendMessage("ScrollCellIndex", index), as in the library.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public int totalCount;
        public GameObject cellPrefab;
        public RectTransform content;
        [NonSerialized] readonly List<GameObject> cells = new List<GameObject>();

        // Removes the cells and builds totalCount new ones (none for a negative, "endless" count).
        public void RefillCells()
        {
            ClearCells();
            if (totalCount > 0 && cellPrefab == null)
            {
                throw new InvalidOperationException("LoopScrollRect '" + name + "': cellPrefab is not set in the view");
            }
            Transform parent = Content();
            for (int i = 0; i < totalCount; i++)
            {
                GameObject cell = Instantiate(cellPrefab, parent);
                cell.name = cellPrefab.name + " " + i;
                cell.SetActive(true);
                cells.Add(cell);
                cell.SendMessage("ScrollCellIndex", i);
            }
        }

        public void ClearCells()
        {
            foreach (GameObject cell in cells)
            {
                if (cell != null)
                {
                    cell.SetActive(false);
                    Destroy(cell);
                }
            }
            cells.Clear();
        }

        Transform Content()
        {
            if (content != null)
            {
                return content;
            }
            Transform t = transform.Find("Content");
            if (t == null)
            {
                t = transform.Find("Viewport/Content");
            }
            return t != null ? t : transform;
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
    }
}

namespace SG
{
    using UnityEngine;
    using UnityEngine.UI;

    // Fills the list when it starts; Refresh/ClearScrollView are the project's own additions.
    public class InitOnStart : MonoBehaviour
    {
        void Start()
        {
            Refresh();
        }

        public void Refresh()
        {
            GetComponent<LoopScrollRect>().RefillCells();
        }

        public void ClearScrollView()
        {
            GetComponent<LoopScrollRect>().ClearCells();
        }
    }

    // The library's pool holder; only its singleton object is used by src.
    public class ResourceManager : MonoBehaviour
    {
        static ResourceManager instance;

        public static ResourceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("ResourceManager");
                    instance = go.AddComponent<ResourceManager>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }
    }
}
