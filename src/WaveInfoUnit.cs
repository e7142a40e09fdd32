/*
 * Fills one row of the wave panel with the enemy's mini icon, loaded by id through BaseData, and a
 * count label such as "x 12".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Data;
using Gameplay;

public class WaveInfoUnit : MonoBehaviour {
    public Image icon;
    public Text quantity;
    public RectTransform myTransform;
    
    public void Init(int id, int quantity) {
        icon.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.EnemyMiniIcon(id), true);
        this.quantity.text = "x " + quantity;
    }
}
