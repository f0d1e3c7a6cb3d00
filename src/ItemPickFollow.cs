/*
 * Flies a dropped item to its target and hands it to the player's bag on arrival. While rotate is
 * set, Update first orbits the target, moving up or down until the item crosses target height plus
 * height, then switches for good to closing in on a point above the target with growing speed.
 * Within meetDistance the item is fetched and destroyed only if CheckCanAddBag accepts it;
 * otherwise it hovers there and retries every frame.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ItemDropNs;

public class ItemPickFollow : MonoBehaviour
{
    public Transform target;
    bool startFollow = false;
    bool up = false;
    bool targetDown = false;
    public bool rotate = true;
    public float meetDistance = 1f;
    public float speed = 0.1f;
    public float acceleration = 0.01f;
    int plusMin = 1;
    public float height = 3f;
    public float riseUpSpeed = 1f;
    public float rotateSpeed = 1f;
    Vector3 targetPosOffset = new Vector3(0, 1f , 0);


    void Update()
    {
        if (target != null)
        {
            if (!startFollow && rotate)
            {
                startFollow = true;
                // Orbit direction is chosen once at random as +1 or -1.
                plusMin = Random.Range(-1f, 1f) < 0f ? -1 : 1;
                if (transform.position.y > target.position.y + height)
                {
                    up = false;
                }
                else
                {
                    up = true;
                }
            }
            if (!targetDown && rotate)
            {
                // Crossing target.y + height in the chosen direction ends the orbit phase; with
                // rotate false this block is skipped and the item goes straight in.
                if (up && transform.position.y > target.position.y + height || !up && transform.position.y <= target.position.y + height)
                {
                    targetDown = true;
                }
                else
                {
                    Rotating();
                }
            }
            else
            {
                StraightDown();
            }
        }
    }

    void Rotating()
    {
        Vector3 rotatingTarget;
        if (up)
        {
            // Lerp only approaches its goal, so aiming at twice the height (or at target level
            // when descending) lets the item actually cross target.y + height.
            rotatingTarget = new Vector3(transform.position.x, target.position.y + height * 2, transform.position.z);
        }
        else
        {
            rotatingTarget = new Vector3(transform.position.x, target.position.y, transform.position.z);
        }
        transform.position = Vector3.Lerp(transform.position, rotatingTarget, Time.deltaTime * riseUpSpeed);
        transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * rotateSpeed * plusMin);
    }

    void StraightDown()
    {
        Vector3 targetPos = target.position + targetPosOffset;

        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
        // Grows every frame by acceleration scaled by timeScale: from 0.1 with 0.01 it reaches 1.1
        // after 100 frames at timeScale 1.
        speed += acceleration * Time.timeScale;

        if (rotate)
        {
            transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * rotateSpeed * plusMin);
        }

        if (Vector3.Distance(transform.position, targetPos) < meetDistance)
        {
            ItemDrop pick = GetComponent<ItemDrop>();
            if (pick != null && CheckCanAddBag(pick))
            {
                pick.FetchItem();
                
                if (Module<ItemDropManager>.Self != null)
                    Module<ItemDropManager>.Self.DestroyDropItem(pick);
            }
            
        }
    }

    public bool CheckCanAddBag(ItemDrop itemDrop)
    {
        if (itemDrop == null)
            return false;
        
        // Money drops are always accepted; items need a free slot or an existing stack of the same
        // id with room.
        if (itemDrop.money != 0)
            return true;

        if (Module<Player>.Self.bag.GetFreeSlotCount() > 0)
            return true;

        if (Module<Player>.Self.bag.CheckItemNotMaxByID(itemDrop.ItemID))
            return true;

        return false;
    }
}
