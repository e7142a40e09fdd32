/*
 * The encyclopedia screen switches between a menu panel and an info panel, and the info panel has
 * three tabs: tips, enemies and towers. SetData shows the info panel and selects a tab, and
 * OnTabbarChanged fills in the content for the chosen tab. The enemy and tower lists are built the
 * first time they are needed and reused after that. index is reset to -1 on both enable and
 * disable, so the first selection after reopening always redraws. A restore event sets a flag that
 * makes the next OnEnable run Start again.
 */
using System.Collections.Generic;
using Data;
using LocalData;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class EncyclopediaScene : SSController
    {
        /// <summary>
        /// The values 0, 1 and 2 are compared directly with the tab indices in OnTabbarChanged.
        /// </summary>
        private enum ContentType
        {
            Tip,
            Enemy,
            Tower
        };

        public Text titleLb;
        public GameObject contentMenuGo, contentInfoGo;

        private List<BaseUnitData> listTower, listEnemy;
        
       
        public GuideContentUnit unitsContent;

        public GameplayTipsContent tipsContent;

        public ShopTabbarWidget tabbarWidget;
        
        
        private int index;

        bool isRefreshData;

        /// <summary>
        /// The event is reached through its type, so it is unsubscribed here to stop it from
        /// calling back into a destroyed scene.
        /// </summary>
        void OnDestroy()
        {
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }


        void HandleOnRestoreData()
        {
            isRefreshData = true;
        }


        public override void Start()
        {
            base.Start();

            // Removing the handler before adding it keeps exactly one subscription when Start runs
            // again from OnEnable.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;
        }

        public override void OnEnable()
        {
            if (isRefreshData)
            {
                isRefreshData = false;
                // Calling Start again also runs base.Start, and then re-registers the restore
                // handler.
                Start();
            }

            base.OnEnable();
            // -1 matches no tab, so the next tab selection is never skipped as a repeat.
            index = -1;

            contentMenuGo.SetActive(true);
            contentInfoGo.SetActive(false);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            index = -1;
        }

        public void SetData(int id)
        {
            contentMenuGo.SetActive(false);
            contentInfoGo.SetActive(true);
            tabbarWidget.SetSelected(id);
            
        }

        void OnTabbarChanged(int index)
        {
            // Selecting the tab that is already shown is ignored, which avoids rebuilding the
            // content.
            if (this.index == index)
            {
                return;
            } 
            
            this.index = index;
            if (index == (int)ContentType.Tip)
            {
                titleLb.text = GlobalFunction.GetText("default/guide_name_gameplaytips");
                tipsContent.SetData();
                // Tips use their own content view, so the shared unit list is hidden.
                unitsContent.gameObject.SetActive(false);
            }
            else if (index == (int)ContentType.Enemy)
            {
                titleLb.text = GlobalFunction.GetText("default/guide_name_enemys");
                // The enemy list is rebuilt only while it is null or empty, so the lookup repeats
                // on each visit until it returns entries.
                if (listEnemy == null || listEnemy.Count == 0)
                {
                    var datas = Singleton<BaseData>.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyNormal);

                    if (datas != null)
                    {
                        listEnemy = new List<BaseUnitData>();

                        for (var i = 0; i < datas.Count; i++)
                        {
                            listEnemy.Add(datas[i]);
                        }
                    }
                }

                unitsContent.gameObject.SetActive(true);
                unitsContent.SetData(listEnemy);
            }
            else if (index == (int)ContentType.Tower)
            {
                titleLb.text = GlobalFunction.GetText("default/guide_name_towers");
                if (listTower == null || listTower.Count == 0)
                {
                    // Towers are joined in a fixed order (archer, barrack, mage, golem), so the
                    // cap below keeps the earliest kinds; with a cap of 10 and 12 archer entries,
                    // only archers are listed.
                    listTower = new List<BaseUnitData>();
                
                     var listTemp = new List<BaseUnitData>();

                     var listArcher = Singleton<BaseData>.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer);
                     var listBarrack = Singleton<BaseData>.Instance.GetAllLocalData<BarrackTowerData>(LocalDataType.Barrack);
                     var listMage = Singleton<BaseData>.Instance.GetAllLocalData<MageTowerData>(LocalDataType.Mage);
                     var listGolem = Singleton<BaseData>.Instance.GetAllLocalData<GolemTowerData>(LocalDataType.Golem);                   


                    if (listArcher != null)
                    {
                        listTemp.AddRange(listArcher.ToArray()); 
                    }
                    if (listBarrack != null)
                    {
                        listTemp.AddRange(listBarrack.ToArray()); 
                    }
                    if (listMage != null)
                    {
                        listTemp.AddRange(listMage.ToArray()); 
                    }
                    if (listGolem != null)
                    {
                        listTemp.AddRange(listGolem.ToArray()); 
                    }
                    
            
                    if (listTemp != null)
                    {
                        // The cap counts listed towers; ElfSentinel entries are skipped and do
                        // not count towards it.
                        for (var i = 0; i < listTemp.Count && listTower.Count < Singleton<BaseData>.Instance.configGuide.MaxNumberTower; i++)
                        {
                            if( !(listTemp[i] is ElfSentinelTowerData)) listTower.Add(listTemp[i]);
                        }
                    }   
                     
                }

                unitsContent.gameObject.SetActive(true);
                // The cached list is passed every time, so later changes to the tower data are not
                // shown unless the list was empty.
                unitsContent.SetData(listTower);
            }
        }

    }
}
