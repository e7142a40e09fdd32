/*
 * Lists the level's enemy types with their counts, keeping a pool of WaveInfoUnit rows cloned from
 * template that only grows; disabling the panel hides every row.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gameplay;
using UnityEngine;
public class WaveInfoManager : MonoBehaviour {
    public WaveInfoUnit template;
    public RectTransform myTransform;
    public List<WaveInfoUnit> listUnit = new List<WaveInfoUnit>();
    
    public void ShowWaveInfo() {
        // enemyID and enemyNum are read as parallel lists; with 3 rows and 5 ids, 2 rows are
        // added, and rows past the id count are left untouched.
        if (listUnit.Count < GameData.Instance.enemyID.Count) {
            int missing = GameData.Instance.enemyID.Count - listUnit.Count;
            for (int i = 0; i < missing; i++) {
                AddNewUnit();
            }
        }
        for (int i = 0; i < GameData.Instance.enemyID.Count; i++) {
            listUnit[i].gameObject.SetActive(true);
            listUnit[i].Init(GameData.Instance.enemyID[i], GameData.Instance.enemyNum[i]);
        }
    }

    public void AddNewUnit() {
        var newUnit = Instantiate(template);
        // Passing false keeps the template's local layout instead of its world position.
        newUnit.myTransform.SetParent(myTransform, false);
        listUnit.Add(newUnit);
    }

    private void OnDisable() {
        for (int i = 0; i < listUnit.Count; i++) {
            listUnit[i].gameObject.SetActive(false);
        }
    }
}
