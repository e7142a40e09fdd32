/*
 * Pools bullets by id in 50 lists indexed by bullet id. GetBullet reuses the most recently pushed
 * inactive bullet of that id, or else loads and instantiates its prefab. PushBullet deactivates a
 * bullet and files it under its own id.
 */
using System.Collections.Generic;
using UnityEngine;
using Bullet;

public class BulletSpawner : SingletonMonoBehaviour<BulletSpawner>
{
    public List<List<BaseBullet>> poolBullet = new List<List<BaseBullet>>();

    public BulletSpawner()
    {
        for(int count = 0; count < 50; count++)
        {
            List<BaseBullet> oneIdList = new List<BaseBullet>();
            poolBullet.Add(oneIdList);
        }
    }

    public BaseBullet GetBullet(int id)
    {
        BaseBullet bb = null;
        if(id >= poolBullet.Count)
        {
            bb = InstantiateBullet(id);
        }
        else if(poolBullet[id].Count == 0)
        {
            bb = InstantiateBullet(id);
        }
        else
        {
            // Takes the last entry, so each id's pool acts as a stack.
            bb = poolBullet[id][poolBullet[id].Count - 1];
            bb.gameObject.SetActive(true);
            poolBullet[id].Remove(bb);
        }

        // Every bullet handed out, new or reused, is parented under the spawner.
        bb.transform.parent = transform;

        return bb;
    }

    private BaseBullet InstantiateBullet(int id)
    {
        GameObject prefab = Instantiate(Resources.Load(Constant.PrefabPath.Bullet(id))) as GameObject;
        return prefab.GetComponent(typeof(BaseBullet)) as BaseBullet;
    }

    public void PushBullet(BaseBullet bullet)
    {
        bullet.gameObject.SetActive(false);
        // After Clear, or for ids of fifty or more, there is no list for this id,
        // so the bullet is destroyed instead of pooled.
        if(bullet.id >= poolBullet.Count)
        {
            Destroy(bullet.gameObject);
            return;
        }
        // The bullet's id must match the id it was fetched with, or it is later handed out for the
        // wrong id.
        poolBullet[bullet.id].Add(bullet);
    }

    public void Clear()
    {
        // Afterwards GetBullet instantiates on every call.
        poolBullet.Clear();
    }
}
