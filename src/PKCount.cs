/*
 * Per-actor PK tallies: CurrentDayCount picks the day's rival entry, TotalCount the Times range.
 */
using UnityEngine;

public class PKCount 
{
	public int actorId;
    public int CurrentDayCount;
    public int TotalCount;
}
