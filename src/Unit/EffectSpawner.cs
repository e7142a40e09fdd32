/*
 * Per-id store of effects, loaded from Resources by id and parented under the spawner. Ordinary
 * effects leave their list on GetEffect and return on PushEffect. Singleton effects stay in their
 * list, so every GetEffect of that id reuses the same instance and PushEffect only hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Unit
{
  public class EffectSpawner : SingletonMonoBehaviour<EffectSpawner>
  {
    //list pool effect
    List<List<BaseEffect>> poolEffect = new List<List<BaseEffect>>();
    public EffectSpawner()
    {
      // Creates one list per id from 0 to 99, so these slots exist before any effect is loaded.
      for (int i = 0; i < 100; i++)
      {
        List<BaseEffect> tem = new List<BaseEffect>();
        poolEffect.Add(tem);
      }
    }
    public BaseEffect GetEffect(int id)
    {
      BaseEffect e = null;
      if (id >= poolEffect.Count)
        e = InstantiateEffect(id);
      else if (poolEffect[id].Count == 0)
        e = InstantiateEffect(id);
      else
      {
        e = poolEffect[id][poolEffect[id].Count - 1];
        e.gameObject.SetActive(true);
        if (!e.isSingleton)
          poolEffect[id].Remove(e);
      }
      e.myTransform.parent = transform;
      return e;
    }
    BaseEffect InstantiateEffect(int id)
    {
      GameObject go = (GameObject)Instantiate(Resources.Load(Constant.PrefabPath.Effect(id)));
      BaseEffect e = (BaseEffect)go.GetComponent(typeof(BaseEffect));
      // Filed by the id stored on the prefab's component, not by the id argument.
      if (e.isSingleton)
        poolEffect[e.id].Add(e);
      return e;
    }
    public void PushEffect(BaseEffect effect)
    {
      if (!effect.isSingleton)
        poolEffect[effect.id].Add(effect);
      effect.gameObject.SetActive(false);
    }

    internal void Clear()
    {
       // Empties each id's list but keeps the lists, so later GetEffect and PushEffect still
       // index by id.
       foreach (List<BaseEffect> list in poolEffect)
       {
         list.Clear();
       }
    }
  }
}
