using System.Collections.Generic;
using UnityEngine;

namespace Aura
{
    /// <summary>
    /// Pool keyed by aura id: one list of inactive auras per id, loaded from "Aura/aura_{id}".
    /// </summary>
    public class AuraSpawner : SingletonMonoBehaviour<AuraSpawner>
    {
        private readonly Dictionary<int, List<BaseAura>> pool = new Dictionary<int, List<BaseAura>>();

        public BaseAura GetAura(int id)
        {
            BaseAura a;
            if (pool.TryGetValue(id, out List<BaseAura> list) && list.Count > 0)
            {
                a = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                a.gameObject.SetActive(true);
            }
            else
            {
                GameObject go = Instantiate(Resources.Load(Constant.PrefabPath.Aura(id))) as GameObject;
                a = go.GetComponent(typeof(BaseAura)) as BaseAura;
            }
            a.transform.parent = transform;
            return a;
        }

        public void PushAura(BaseAura aura)
        {
            aura.gameObject.SetActive(false);
            if (!pool.TryGetValue(aura.id, out List<BaseAura> list))
            {
                list = pool[aura.id] = new List<BaseAura>();
            }
            list.Add(aura);
        }
    }
}
