/*
 * Shared shop item fields: level, price, ownership flag and display name.
 */
using UnityEngine;

public abstract class IItem
{
    public int level, cost;
    public bool bought;
	public string name;
}
