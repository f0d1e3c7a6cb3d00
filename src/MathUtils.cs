/*
 * Static helpers for Unity game code: containment, distance and angle tests, angle wrapping,
 * smoothing that does not depend on frame rate, truncation, rectangle fitting and random picks.
 * The weighted picks share one roulette scheme. They sum the weights, draw a number in [0, sum)
 * and subtract weights in order until the draw falls under one. Distinct picks then remove that
 * entry and its weight, so later draws cover only what is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MathUtils
{
	/// <summary>
	/// A strict test on squared lengths, so no square root is taken; a point exactly at the radius
	/// counts as outside.
	/// </summary>
	public static bool CheckInsideSphere(Vector3 spherePos, float radius, Vector3 checkPos)
	{
		Vector3 delta = checkPos - spherePos;
		if (delta.sqrMagnitude >= radius * radius)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// True when boxPos lies within half of bounds from checkPos on every axis. That is the same as
    /// checkPos lying inside the box centred on boxPos, with faces counted as inside.
    /// </summary>
    public static bool CheckInsideBox(Vector3 boxPos, Vector3 bounds, Vector3 checkPos)
    {
        if (boxPos.x > checkPos.x + (bounds.x / 2) ||
            boxPos.y > checkPos.y + (bounds.y / 2) ||
            boxPos.z > checkPos.z + (bounds.z / 2) ||
            boxPos.x < checkPos.x - (bounds.x / 2) ||
            boxPos.y < checkPos.y - (bounds.y / 2) ||
            boxPos.z < checkPos.z - (bounds.z / 2))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Integer form. Halving truncates, so a box at 0 with bounds 5 accepts -2 to 2 on that axis.
    /// </summary>
    public static bool CheckInsideBox(int boxPosX, int boxPosY, int boxPosZ, int boundsX, int boundsY, int boundsZ,
        int checkPosX, int checkPoxY, int checkPosZ)
    {
        if (boxPosX > checkPosX + (boundsX / 2) ||
            boxPosY > checkPoxY + (boundsY / 2) ||
            boxPosZ > checkPosZ + (boundsZ / 2) ||
            boxPosX < checkPosX - (boundsX / 2) ||
            boxPosY < checkPoxY - (boundsY / 2) ||
            boxPosZ < checkPosZ - (boundsZ / 2))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    ///   <para>Calculate the distance between a 2d point and a line segment.</para>
    /// </summary>
    public static float PointToSegDist(float x, float y, float x1, float y1, float x2, float y2)
    {
        // Dot product of (point - start) with the segment direction. Zero or less means the
        // projection falls at or before the start, which also covers a zero-length segment.
        var cross = (x2 - x1) * (x - x1) + (y2 - y1) * (y - y1);
        if (cross <= 0) return Mathf.Sqrt((x - x1) * (x - x1) + (y - y1) * (y - y1));

        // Squared segment length; a dot product at least this large means the projection lies at
        // or past the end.
        var d2 = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
        if (cross >= d2) return Mathf.Sqrt((x - x2) * (x - x2) + (y - y2) * (y - y2));

        // Fraction along the segment. Example: segment (0,0) to (4,0) and point (1,3) give cross
        // 4, d2 16 and r 0.25, so the foot is (1,0) and the distance is 3.
        var r = cross / d2;
        var px = x1 + (x2 - x1) * r;
        var py = y1 + (y2 - y1) * r;
        return Mathf.Sqrt((x - px) * (x - px) + (py - y) * (py - y));
    }

	/// <summary>
	/// Adds or subtracts 360 at most once, so inputs from -360 to 720 land in 0..360. For example,
	/// -30 becomes 330, 400 becomes 40, and 360 is kept as it is.
	/// </summary>
	public static float SafeAngle(float angle)
	{
		if (angle<0)
		{
            angle += 360;
		}
		if (angle > 360)
		{
            angle -= 360;
		}
		return angle;
	}

	public static Vector3 Safe(Vector3 vec3)
	{
        vec3 = new Vector3(SafeAngle(vec3.x), SafeAngle(vec3.y), SafeAngle(vec3.z));
		return vec3;
	}

	/// <summary>
	/// Exponential smoothing: the share of the gap kept after a frame is exp(-omega * deltaTime).
	/// With omega 5 and a 0.02 s frame, about 90.5% is kept, and two short frames give the same
	/// result as one long one.
	/// </summary>
	public static float Step(float current, float target, float omega)
	{
		float returnVal = Mathf.Lerp (target, current, Mathf.Exp (-omega * Time.deltaTime));
		return returnVal;
	}

	/// <summary>
	/// Unlike Step, this first wraps target's components into angle range, then moves a plain omega
	/// * deltaTime fraction, which Vector3.Lerp caps at 1.
	/// </summary>
	public static Vector3 Lerp(Vector3 current, Vector3 target, float omega)
	{
		target = Safe(target);
		return Vector3.Lerp(current, target, omega * Time.deltaTime);
	}
	
	/// <summary>
	/// Same decay as the float Step, but Vector3.Slerp turns the direction and blends the length;
	/// equal inputs return early.
	/// </summary>
	public static Vector3 Step(Vector3 current, Vector3 target, float omega)
	{
		if (target == current)
		{
			return current;
		}
		return Vector3.Slerp (target, current, Mathf.Exp (-omega * Time.deltaTime));
	}

	public static Quaternion Step(Quaternion current, Quaternion target, float omega)
	{
		if (current == target)
		{
			return target;
		}
		return Quaternion.Lerp (target, current, Mathf.Exp (-omega * Time.deltaTime));
	}

	/// <summary>
	/// Truncates each component toward zero to rate decimal places through an int cast: with rate
	/// 2, 1.239 becomes 1.23 and -1.239 becomes -1.23.
	/// </summary>
	public static Vector3 Approach(Vector3 v3, int rate)
	{
		Vector3 tmp = v3;
		tmp.x = (int)(tmp.x * Mathf.Pow(10, rate)) / Mathf.Pow(10, rate);
		tmp.y = (int)(tmp.y * Mathf.Pow(10, rate)) / Mathf.Pow(10, rate);
		tmp.z = (int)(tmp.z * Mathf.Pow(10, rate)) / Mathf.Pow(10, rate);
		return tmp;
	}

	public static float Approach(float val, int rate)
	{
		val = (int)(val * Mathf.Pow(10, rate)) / Mathf.Pow(10, rate);
		return val;
	}

	/// <summary>
	/// gets the last value when the normalized vector becomes currentvalue.when a = normalizedvector * x
	/// </summary>
	/// <returns>The vector scale length.如果是一个向量按比例变小到currentvalue 那么长度的便宜值为多少</returns>
	/// <param name="normalizedVector">Normalized vector.</param>
	/// <param name="currentValue">Current value.</param>
	public static float GetVectorScaleLength(Vector3 normalizedVector, Vector3 currentValue)
	{
		if (currentValue == Vector3.zero)
			return 0;
		float scale = 0f;
		currentValue = Abs (currentValue);
		normalizedVector = Abs (normalizedVector);
		if (currentValue.x > 0)
			scale = currentValue.x / normalizedVector.x;
		else if (currentValue.y > 0)
			scale = currentValue.y / normalizedVector.y;
		else if (currentValue.z > 0)
			scale = currentValue.z / normalizedVector.z;
		return scale;
	}

	public static Vector3 Abs(Vector3 vector)
	{
		Vector3 v = vector;
		v.x = Mathf.Abs (vector.x);
		v.y = Mathf.Abs (vector.y);
		v.z = Mathf.Abs (vector.z);
		return v;
	}

    /// <summary>
    /// With hasY false the y difference is ignored, giving the squared distance on the ground
    /// plane.
    /// </summary>
    public static float SqrMagnitude(Vector3 v1, Vector3 v2, bool hasY = true)
	{
		Vector3 delta = v1 - v2;
        if (!hasY)
        {
            return delta.x * delta.x + delta.z * delta.z;
        }
		return delta.x * delta.x + delta.y * delta.y + delta.z * delta.z;
	}

	/// <summary>
	/// Sorts the caller's list in place, then reads the first four transforms. The comparer weighs
	/// z by 10 and x by 5, so the order is z descending, then x descending. The corners of an
	/// axis-aligned rectangle therefore come out as (maxX,maxZ), (minX,maxZ), (maxX,minZ),
	/// (minX,minZ), and width and height become maxX - minX and maxZ - minZ.
	/// </summary>
	public static Rect GetRect(List<Transform> points)
	{
		Rect rect =new Rect();
		points.Sort (delegate(Transform a, Transform b) {
			int value = 0;
			if (a.position.x > b.position.x)
				value = value - 5;
			if (a.position.x < b.position.x)
				value = value + 5;
			if (a.position.z > b.position.z)
				value = value - 10;
			if (a.position.z < b.position.z)
				value = value + 10;
			return value;
		});

		float x = (points [0].position.x + points [1].position.x + points [2].position.x + points [3].position.x) / 4;
		float y = (points [0].position.z + points [1].position.z + points [2].position.z + points [3].position.z) / 4;
		// The rect's position is the centre of the four points in x and z, not a corner;
		// GetNearRect reads it the same way.
		rect.position = new Vector2 (x, y);
		rect.width = points [0].position.x - points [1].position.x;
        rect.height = points[0].position.z - points[3].position.z;
		return rect;
	}

	/// <summary>
	/// Clamps the point's x and z into the rect, treated as centred on its position, and returns
	/// the nearest point as (x, z).
	/// </summary>
	public static Vector2 GetNearRect(Rect rect,Vector3 point)
	{
		float x = Mathf.Clamp (point.x, rect.x - rect.width / 2, rect.x + rect.width / 2);
		float y  =Mathf.Clamp(point.z,rect.y - rect.height / 2,rect.y + rect.height / 2);
		return new Vector2 (x, y);
	}

	/// <summary>
	/// Picks without repetition by removing each chosen element from a working copy. When count
	/// covers the whole input, the copy is returned unshuffled. UnityEngine.Random is used unless
	/// rand is given.
	/// </summary>
	public static IEnumerable<T> RandomPick<T>(IEnumerable<T> pickItems, int count, System.Random rand = null)
	{
		var items = pickItems.ToList();
		var picked = new List<T>();
		if (count >= items.Count) 
			return items;

		for (int i = 0; i < count; ++i) 
		{
            var index = null == rand ? UnityEngine.Random.Range(0, items.Count) : rand.Next(items.Count);
			picked.Add(items[index]);
			items.RemoveAt(index);
		}
		return picked;
	}


    /// <summary>
    /// Removes chosen entries from the caller's weightList. Example: weights 1, 3, 6 give sum 10. A
    /// draw of 5 passes 1 (leaving 4) and 3 (leaving 1), then lands in 6, so the third item is
    /// picked and sum drops to 4.
    /// </summary>
    public static IEnumerable<T> RandomWeightDistinctPick<T>(IEnumerable<T> pickItems, List<int> weightList, int count, System.Random rand = null)
    {
        List<T> pickItemList = pickItems.ToList();
        if (count >= pickItemList.Count)
        {
            return pickItemList;
        }

        List<T> pickResults = new List<T>();
        if (weightList.Count != pickItemList.Count)
        {
            Debug.LogError("ListCount!=WeightCount!");
            return null;
        }

        int sum = 0;
        foreach (int i in weightList)
        {
            sum += i;
        }

        for (int i = 0; i < count; i++)
        {
            int random;
            if (null != rand)
            {
                random = rand.Next(sum);
            }
            else
            {
                random = UnityEngine.Random.Range(0, sum);
            }

            for (int j = 0; j < weightList.Count; j++)
            {
                if (random < weightList[j])
                {
                    pickResults.Add(pickItemList[j]);
                    pickItemList.RemoveAt(j);
                    sum -= weightList[j];
                    weightList.RemoveAt(j);
                    break;
                }
                random -= weightList[j];
            }
        }

        return pickResults;
    }

    /// <summary>
    /// A distinct pick of one item; First throws when the result is empty.
    /// </summary>
    public static T RandomWeightPickOne<T>(IEnumerable<T> pickItems, List<int> weightList, System.Random rand = null)
    {
        return RandomWeightDistinctPick<T>(pickItems, weightList, 1, rand).First();
    }

    /// <summary>
    /// id1 is the weight and id0 the returned value. When the loop finds nothing, as when all
    /// weights are zero and the draw is 0, the first entry's id0 is returned.
    /// </summary>
    public static int RandomPickInt(List<DoubleInt> idWeightList)
    {
        int sum = 0;
        foreach (var id in idWeightList)
        {
            sum += id.id1;
        }

        int random = UnityEngine.Random.Range(0, sum);
        for (int i = 0; i < idWeightList.Count; i++)
        {
            if (random < idWeightList[i].id1)
            {
                return idWeightList[i].id0;
            }
            random -= idWeightList[i].id1;
        }
        return idWeightList[0].id0;
    }

    public static IEnumerable<T> RandomWeightDistinctPick<T>(IEnumerable<DoubleValue<T, int>> pickItems, int count,
        System.Random rand = null)
    {
        // Splits the pairs into items and weights in matching order. The weight list is a fresh
        // copy, so the forwarded removals leave the caller's data untouched.
        var items = pickItems.Select(it => it.value1);
	    var weightList = pickItems.Select(it => it.value2).ToList();
        return RandomWeightDistinctPick<T>(items, weightList, count, rand);
    }

    public static T RandomWeightPickOne<T>(IEnumerable<DoubleValue<T, int>> pickItems, System.Random rand = null)
    {
        var items = pickItems.Select(it => it.value1);
	    var weightList = pickItems.Select(it => it.value2).ToList();
        return RandomWeightDistinctPick<T>(items, weightList, 1, rand).First();
    }

    /// <summary>
    /// 产生随机数数组, 返回随机数在数组中的位置
    /// </summary>
    /// <param name="poolCount"> 数据数量 </param>
    /// <returns> 随机到的数据位置 </returns>
    public static List<int> GenRandomPickIndex(int poolCount, int count = 1)
    {
        List<int> pool = new List<int>();
        for (int i = 0; i < poolCount; ++i)
        {
            pool.Add(i);
        }
        if (count >= pool.Count)
        {
            return pool;
        }
        List<int> picked = new List<int>();
        System.Random rand = new System.Random();
        for (int i = 0; i < count; ++i)
        {
            int index = rand.Next(pool.Count);
            picked.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return picked;
    }
    /// <summary>
    /// 输入列表,和产生的位置索引列表,吐出随机出的列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pickItems">源物体</param>
    /// <param name="indexList">目标索引列表</param>
    public static List<T> GetIndexListObject<T>(IEnumerable<T> pickItems, List<int> indexList)
    {
        List<T> items = pickItems.ToList();
        List<T> pickResults = new List<T>();
        foreach (int index in indexList)
        {
            // Indices wrap by the item count, so index 7 over 5 items picks item 2.
            pickResults.Add(items[index%items.Count]);
        }
        return pickResults;
    }

    /// <summary>
    /// Float-weighted form of the same roulette; with rand given, it draws NextDouble scaled by
    /// sum.
    /// </summary>
    public static IEnumerable<T> RandomWeightDistinctPick<T>(IEnumerable<T> pickItems, List<float> weightList, int count, System.Random rand = null)
    {
        List<T> pickItemList = pickItems.ToList();
        if (count >= pickItemList.Count)
        {
            return pickItemList;
        }

        List<T> pickResults = new List<T>();
        if (weightList.Count != pickItemList.Count)
        {
            Debug.LogError("ListCount!=WeightCount!");
            return null;
        }

        float sum = 0;
        foreach (float i in weightList)
        {
            sum += i;
        }

        for (int i = 0; i < count; i++)
        {
            float random;
            if (null != rand)
            {
                random = (float)rand.NextDouble() * sum;
            }
            else
            {
                random = UnityEngine.Random.Range(0f, sum);
            }

            for (int j = 0; j < weightList.Count; j++)
            {
                if (random < weightList[j])
                {
                    pickResults.Add(pickItemList[j]);
                    pickItemList.RemoveAt(j);
                    sum -= weightList[j];
                    weightList.RemoveAt(j);
                    break;
                }
                random -= weightList[j];
            }
        }

        return pickResults;
    }


    /// <summary>
    /// Picks with repetition, each item at most as many times as its maxCountList entry. Entries
    /// with a null item, a non-positive weight or a non-positive cap are removed first, with i-- so
    /// the shifted entry is checked too. Each pick lowers the cap, and at zero the entry and its
    /// weight leave the pool. The caller's weight and cap lists are changed.
    /// </summary>
    public static IEnumerable<T> RandomWeightPick<T>(IEnumerable<T> pickItems, List<float> weightList, List<int> maxCountList, int count, System.Random rand = null)
    {
        List<T> pickItemList = pickItems.ToList();
        List<T> pickResults = new List<T>();
        if (weightList.Count != pickItemList.Count || weightList.Count != maxCountList.Count)
        {
            Debug.LogError("ListCount!=WeightCount! || weightCount!=maxListCount");
            return null;
        }
        for (int i = 0; i < weightList.Count; i++)
        {
            if (pickItemList[i] == null || weightList[i] <= 0 || maxCountList[i] <= 0)
            {
                pickItemList.RemoveAt(i);
                weightList.RemoveAt(i);
                maxCountList.RemoveAt(i);
                i--;
            }
        }

        float sum = 0;
        foreach (float i in weightList)
        {
            sum += i;
        }

        for (int i = 0; i < count; i++)
        {
            float random;
            if (null != rand)
            {
                random = (float)rand.NextDouble() * sum;
            }
            else
            {
                random = UnityEngine.Random.Range(0f, sum);
            }

            for (int j = 0; j < weightList.Count; j++)
            {
                if (random < weightList[j])
                {
                    pickResults.Add(pickItemList[j]);
                    maxCountList[j]--;
                    if (maxCountList[j]==0)
                    {
                        pickItemList.RemoveAt(j);
                        sum -= weightList[j];
                        weightList.RemoveAt(j);
                        maxCountList.RemoveAt(j);
                    }
                    break;
                }
                random -= weightList[j];
            }
        }

        return pickResults;
    }

    public static bool IsNearerPos(Vector3 pos, Vector3 compare0, Vector3 compare1)
    {
        return (pos - compare0).sqrMagnitude < (pos - compare1).sqrMagnitude;
    }
    /// <summary>
    /// Passes when the target is within 90 degrees of refObj's forward. A target exactly to the
    /// side passes, because the float cosine of 90 degrees is just below zero.
    /// </summary>
    public static bool IsInFront(Transform refObj, Transform targetObj)
    {
        return IsInAngle(refObj.forward, targetObj.position - refObj.position, 90);
    }

    /// <summary>
    /// 判断两个物体是否面对面
    /// </summary>
    public static bool IsFaceToFace(Transform refObj, Transform targetObj)
    {
        return IsInAngle(refObj.forward, targetObj.position - refObj.position, 90) && IsInAngle(targetObj.forward, refObj.position - targetObj.position, 90);
    }

    public static bool IsInHorizontalAngle(Vector3 dir1, Vector3 dir2, float angle)
    {
        dir1.y = 0;
        dir2.y = 0;

        return IsInAngle(dir1, dir2, angle);
    }

    /// <summary>
    /// The horizontal distance must be within radius, inclusive; then the ground-plane angle to dir
    /// is tested. angle is therefore a half-width, so 30 gives a 60-degree fan.
    /// </summary>
    public static bool IsInHorizontalFan(Vector3 targetPos, Vector3 center, Vector3 dir, float angle, float radius)
    {
        Vector3 centerToTargetPosDir = targetPos - center;
        centerToTargetPosDir.y = 0;
        if (centerToTargetPosDir.sqrMagnitude > radius * radius)
            return false;

        return IsInHorizontalAngle(centerToTargetPosDir, dir, angle);
    }

    /// <summary>
    /// angle is the largest allowed angle between the two directions, kept inside (0, 180), and
    /// zero vectors fail. Example: directions 45 degrees apart with angle 60 give dot 0.707 &gt;=
    /// cos 60 = 0.5, so the result is true.
    /// </summary>
    public static bool IsInAngle(Vector3 dir1, Vector3 dir2, float angle)
    {
        if (angle >= 180)
            angle = 180 - Mathf.Epsilon;
        if (angle <= 0)
            angle = Mathf.Epsilon;

        if (dir1 == Vector3.zero)
            return false;
        dir1.Normalize();
        if (dir2 == Vector3.zero)
            return false;
        dir2.Normalize();
        return Vector3.Dot(dir1, dir2) >= Mathf.Cos(Mathf.Deg2Rad * angle);
    }

    /// <summary>
    /// Returns radians, like GetAngle. A purely vertical direction flattens to zero and gives 0.
    /// </summary>
    public static float GetHorizontalAngle(Vector3 dir1, Vector3 dir2)
    {
        dir1.y = 0;
        dir2.y = 0;

        return GetAngle(dir1, dir2);
    }

    /// <summary>
    /// 获取与方向dir2的夹角（弧度），值域为0~π
    /// </summary>
    public static float GetAngle(Vector3 dir1, Vector3 dir2)
    {
        if (dir1 == Vector3.zero)
            return 0;
        dir1.Normalize();
        if (dir2 == Vector3.zero)
            return 0;
        dir2.Normalize();    

        // Rounding can push the dot of two unit vectors slightly past plus or minus 1, so it is
        // clamped before Mathf.Acos.
        return Mathf.Acos(Mathf.Clamp(Vector3.Dot(dir1, dir2), -1f, 1f));
    }

    /// <summary>
    /// Note the argument order max, min, value. If min exceeds max, the min check runs last and
    /// wins.
    /// </summary>
    public static double Clamp(double max, double min, double value)
    {
        value = value > max ? max : value;
        value = value < min ? min : value;

        return value;
    }

    /// <summary>
    /// Maps value 0..1 onto min..max without clamping. For example, min 10, max 20 and value 0.25
    /// give 12.5, which Mathf.RoundToInt rounds to the even 12.
    /// </summary>
    public static int GetLinearInterpolationValue(int min, int max, float value)
    {
        return Mathf.RoundToInt((max - min) * value + min);
    }

    /// <summary>
    /// List source中转化为T1的元素构成的Class列表
    /// </summary>
    public static List<T1> SelectClass<T1, T2>(List<T2> source) where T1 : class where T2 : class
    {
        List<T1> resultList = new List<T1>();
        foreach (var original in source)
        {
            T1 ret = original as T1;
            if (ret != null)
            {
                resultList.Add(ret);
            }

        }
        return resultList;
    }
}
