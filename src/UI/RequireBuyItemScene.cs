/*
 * Purchase confirmation popup: RequireBuyItemData supplies a prompt, the items on offer and a
 * callback. OnSet loads the prompt and fills a pool of RewardItemUI slots, growing the pool from a
 * prefab when needed. The buttons record the answer, and OnHide passes it to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//popup can nguoi dung dong y
namespace UI
{
    public class RequireBuyItemData
    {
        public string require;
        public System.Action<bool> callback;
        public List<RewardItem> items;
        public bool ShowExitBtn;
    }

    public class RequireBuyItemScene : SSController
    {
        public Text RequireLb;

        public RewardItemUI giftPrefab;
        public List<RewardItemUI> Items;
        public GameObject layout;

        RequireBuyItemData data;
        bool isOk;

        public RequireBuyItemScene() { }

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // Reset on each show so that hiding without a button reports false.
            isOk = false;

            if (data is RequireBuyItemData)
            {
                this.data = data as RequireBuyItemData;
                LoadUI(this.data);
            }
        }

        public override void OnHide()
        {
            base.OnHide();

            // The answer is delivered when the scene hides, not when the button is pressed.
            if (data != null)
            {
                if (data.callback != null)
                {
                    data.callback(isOk);
                }
            }
        }

        void LoadUI(RequireBuyItemData data)
        {
            if (data != null)
            {
                RequireLb.text = this.data.require;

                // Without items only the prompt changes, and the slots keep their earlier state.
                if (data.items != null)
                {
                    // Example: 1 slot and 3 items adds 2 prefab copies. Items is then rebuilt from
                    // every RewardItemUI under the layout, inactive ones included.
                    if (Items.Count < data.items.Count)
                    {
                        for (int i = 0; i < data.items.Count - Items.Count; i++)
                        {
                            GlobalFunction.AddChildren(giftPrefab.gameObject, layout);
                        }

                        Items.Clear();
                        layout.GetComponentsInChildren(true, Items);
                    }

                    Sprite item = null;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (i < data.items.Count)
                        {
                            item = GlobalFunction.GetIcon(data.items[i].ItemType, data.items[i].Id);
                            Items[i].gameObject.SetActive(true);
                            Items[i].SetData(data.items[i], item);
                        }
                        else
                        {
                            // Surplus slots stay in the pool but are hidden.
                            Items[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public void OnClickBtn(bool isOk)
        {
            this.isOk = isOk;
            SSSceneManager.Instance.Close(false);
        }
    }
}
