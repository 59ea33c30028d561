// Stand-in for SuperScrollView (LoopListView2): a headless list that shows every item, no virtualisation.
// View setup: `LoopListView2(ItemPrefabList=[<template path or @Resource/Path>, ...])`; an item is found by its prefab's name.
// Items are parented under the child "Viewport/Content" if present, else under the list itself.
// In-scene templates should be `inactive` (the list deactivates them in InitListView, as the library does).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    public delegate LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index);

    public class LoopListViewInitParam
    {
    }

    public class LoopListView2 : MonoBehaviour
    {
        public GameObject[] ItemPrefabList;
        public bool mListViewInited;
        [NonSerialized] int itemCount;
        [NonSerialized] int currentIndex;
        [NonSerialized] OnGetItemByIndex getItemByIndex;
        [NonSerialized] readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        [NonSerialized] readonly List<LoopListViewItem2> pool = new List<LoopListViewItem2>();

        public int ShownItemCount
        {
            get { return shown.Count; }
        }

        public void InitListView(int itemTotalCount, OnGetItemByIndex onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            foreach (GameObject prefab in ItemPrefabList ?? new GameObject[0])
            {
                if (prefab != null && prefab.activeSelf)
                {
                    prefab.SetActive(false);
                }
            }
            getItemByIndex = onGetItemByIndex;
            itemCount = itemTotalCount;
            mListViewInited = true;
            RefreshAllShownItem();
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            this.itemCount = itemCount;
            RefreshAllShownItem();
        }

        // Asks the owner again for every item (0 .. count-1); a null item ends the list, as in the library.
        public void RefreshAllShownItem()
        {
            foreach (LoopListViewItem2 item in shown)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                    pool.Add(item);
                }
            }
            shown.Clear();
            if (getItemByIndex == null)
            {
                return;
            }
            for (currentIndex = 0; currentIndex < itemCount; currentIndex++)
            {
                LoopListViewItem2 item = getItemByIndex(this, currentIndex);
                if (item == null)
                {
                    break;
                }
                item.transform.SetAsLastSibling();
                shown.Add(item);
            }
        }

        // Nothing is laid out here, so a size change needs no work.
        public void OnItemSizeChanged(int itemIndex)
        {
        }

        // A pooled item of that prefab, or a new copy; it is made active after ParentListView and ItemIndex are set.
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            LoopListViewItem2 item = pool.Find(i => i != null && i.prefabName == itemPrefabName);
            if (item != null)
            {
                pool.Remove(item);
            }
            else
            {
                GameObject prefab = Array.Find(ItemPrefabList ?? new GameObject[0], p => p != null && p.name == itemPrefabName);
                if (prefab == null)
                {
                    throw new InvalidOperationException("LoopListView2 '" + name + "': no item prefab named '" + itemPrefabName + "' in ItemPrefabList");
                }
                if (prefab.activeSelf)
                {
                    prefab.SetActive(false);
                }
                GameObject go = Instantiate(prefab, ContentTransform());
                go.name = itemPrefabName;
                item = go.GetComponent<LoopListViewItem2>();
                if (item == null)
                {
                    item = go.AddComponent<LoopListViewItem2>();
                }
                item.prefabName = itemPrefabName;
            }
            item.ParentListView = this;
            item.ItemIndex = currentIndex;
            item.gameObject.SetActive(true);
            return item;
        }

        Transform ContentTransform()
        {
            Transform content = transform.Find("Viewport/Content");
            return content != null ? content : transform;
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        [NonSerialized] internal string prefabName;

        public bool IsInitHandlerCalled { get; set; }

        public LoopListView2 ParentListView { get; set; }

        public int ItemIndex { get; set; }
    }
}
