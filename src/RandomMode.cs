/*
 * Builds voxel terrain from simplex noise and writes each voxel through VoxelTerrainManager.
 * TheSimplestMode fills a box wherever absolute 3D noise falls below a threshold. The dungeon path
 * goes from the static entry point to the instance generator, which relies on Awake having set
 * Instance. For each x,z column the generator takes a floor height from GroundSurface and a
 * ceiling height from CeilSurface, flattens and carves the entrance, then walks y to choose solid,
 * empty or partial volume. Extra noise sources in nRandList[1..] mark columns as large or small
 * patches, where CheckLargeSmallType swaps in secondary typeList entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan;

public class RandomMode : MonoBehaviour {
    /// <summary>
    /// Frequency used by GetRandomTypeSmallArea to decide whether a column lies in a small patch.
    /// </summary>
    public const float MineAreafrequency = 0.125f;
	public static RandomMode Instance;
	const float largeAreaFrequency = 0.0125f;
	const float smallAreaFrequency = 0.125f;
	/// <summary>
	/// A column counts as a patch when its noise falls outside the open band between threshold02
	/// and threshold01: (-0.3, 0.6) for large patches and (-0.6, 0.8) for small ones.
	/// </summary>
	const float largeAreaThreshold01 = 0.6f;
	const float largeAreaThreshold02 = -0.3f;
	const float smallAreaThreshold01 = 0.8f;
	const float smallAreaThreshold02 = -0.6f;
	const float largeGenFrequency = 0.025f;
	const float smallGenFrequency = 0.1f;

	public static bool isGenerating = false;
	/// <summary>
	/// One flag per secondary type: index i pairs with nRandList[i+1] and typeList[i+1]. The lists
	/// are static and are cleared and refilled on every run.
	/// </summary>
	static List<bool> IsRandomTypeAreaLarge = new List<bool>();
	static List<bool> IsRandomTypeAreaSmall = new List<bool>();
	
	void Awake(){
		Instance = this;
	}
	
	public static void TheSimplestMode(SimplexNoise nRand, System.Random sRand, float stuffValue, int minX, int minY, int minZ, int maxX, int maxY, int maxZ, byte type, float frequency, byte volume)
	{
		for(int x = minX;x<=maxX;x++){
			for(int y = minY;y<=maxY;y++){
				for(int z = minZ;z<=maxZ;z++){
					// Keeps only points near a zero crossing of the noise; with stuffValue 0.3, a
					// point whose noise is -0.2 is written and one whose noise is 0.5 is not.
					if(Mathf.Abs((float)(nRand.Noise((double)(x*frequency),(double)(y*frequency),(double)(z*frequency))))<stuffValue){
                        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type, WriteVolume(volume));
					}
				}
			}
		}
	}

	//write ground voxel
	public static void TheSimplestDungeonMode(List<SimplexNoise> nRandList, List<System.Random> sRandList, float stuffValue, Cyrivan.Maths.INTVECTOR3 bottomPoint, Cyrivan.Maths.INTVECTOR3 TopPoint, int groundHeight, Cyrivan.Maths.INTVECTOR3 entrance, List<VoxelTypeProb> typeList, float frequency, byte volume = 255){
		isGenerating = true;

		Instance.TheSimplestDungeonModeGen(nRandList,sRandList,stuffValue,bottomPoint,TopPoint, groundHeight,entrance,typeList,frequency,volume);
	}

	//gen voxel data
	void TheSimplestDungeonModeGen(List<SimplexNoise> nRandList, List<System.Random> sRandList, float stuffValue, Cyrivan.Maths.INTVECTOR3 bottomPoint, Cyrivan.Maths.INTVECTOR3 TopPoint, int groundHeight, Cyrivan.Maths.INTVECTOR3 entrance, List<VoxelTypeProb> typeList, float frequency, byte volume = 255){
		SimplexNoise nRand = nRandList[0];
		// Index 0 of both lists is the main type and main noise, so count-1 flags are made; with a
		// single type there are no flags and every voxel gets typeList[0].
		int randomTypeCount = Mathf.Min(typeList.Count, nRandList.Count);
		IsRandomTypeAreaLarge.Clear();
		IsRandomTypeAreaSmall.Clear();
		for(int i=0; i<randomTypeCount-1; ++i){
			IsRandomTypeAreaLarge.Add(false);
			IsRandomTypeAreaSmall.Add(false);
		}
		//height value
		float maxA = 1.5f;
		// Floor octave frequencies work out to 1/13, 1/95 and 1/169.
		float frequencyA = 1f/(8+5);
		float maxB = 3.0f;
		float frequencyB = 1f/(5*19);
		float maxC = 6.0f;
		float frequencyC = 1/169f;
		int ringWidth = 0;
		
		//bottom terrain
		Cyrivan.Maths.INTVECTOR3 offset = new Cyrivan.Maths.INTVECTOR3((bottomPoint.x + TopPoint.x)/2, bottomPoint.y + groundHeight, (bottomPoint.z + TopPoint.z)/2);
		Cyrivan.Maths.INTVECTOR2 terrainC = new Cyrivan.Maths.INTVECTOR2(offset.x, offset.z);

		//top terrain
		float maxA2 = 2.0f;
		float frequencyA2 = 1f/(4f+7f);
		float maxB2 = 5.0f;
		float frequencyB2 = 1f/(2*2*2*2*2*2);
		float maxC2 = 4.0f;
		float circleRadius = 0.7f;
		// Smallest horizontal extent minus 4; its half normalises the ceiling and bowl distances
		// so that 1 marks the edge.
		float maxRadius = Mathf.Min(TopPoint.x - bottomPoint.x, TopPoint.z - bottomPoint.z) -4;
		float stuffValue2 = 0.7f;
		float offset2 = 0.02f;

		//entrance
		Cyrivan.Maths.INTVECTOR2 entranceC = new Cyrivan.Maths.INTVECTOR2(entrance.x, entrance.z);
		float largeRadius = 10f;
		float smallRadius = 8f;
		int largeWall = VoxelTerrainUtils.WorldValue2FloorLocal(largeRadius);
		// Midpoint between the box centre and the entrance, passed as the far end of the doorway
		// segment in GetDoorWayFactor.
		Cyrivan.Maths.INTVECTOR3 offset_entrance = new Cyrivan.Maths.INTVECTOR3((offset.x + entrance.x)/2, entrance.y, (offset.z + entrance.z)/2);

		//out door
		float enlargeRadius = smallRadius;
		int largeWall_door = VoxelTerrainUtils.WorldValue2FloorLocal(enlargeRadius);
		float radius = largeRadius + 2;
		int middleWall_door = VoxelTerrainUtils.WorldValue2FloorLocal(radius);
		float cR = radius/2;
		int cRange_door = VoxelTerrainUtils.WorldValue2FloorLocal(cR);

        byte b = volume;
		for(int x = bottomPoint.x;x<=TopPoint.x;x++){
			for(int z = bottomPoint.z;z<=TopPoint.z;z++){
				Cyrivan.Maths.INTVECTOR2 coord = new Cyrivan.Maths.INTVECTOR2(x,z);

				for(int i=0; i<randomTypeCount-1; ++i){
					// The small test runs only when the large test fails, so a small flag can stay
					// stale from an earlier column; CheckLargeSmallType reads the large flag
					// first, so the stale value is never used.
					IsRandomTypeAreaLarge[i] = GetRandomTypeLargeArea(nRandList[i+1],x,z);
					if(!IsRandomTypeAreaLarge[i]){
						IsRandomTypeAreaSmall[i] = GetRandomTypeSmallArea(nRandList[i+1],x,z);
					}
				}
				
				//bottom
				float gS = GroundSurface(nRand,x,z,maxA,frequencyA,maxB,frequencyB,maxC,frequencyC);
				//entrance
				float distE = entranceC.Distance(coord);
				// Flattens the floor around the entrance: height 0 inside cRange_door, then a
				// linear ramp to 1 at middleWall_door. With 6 and 12, a column at distance 9 gets
				// (9-6)/(12-6)=0.5.
				if(distE < middleWall_door){
					if(distE < cRange_door){
						gS = 0;
					}
					else{
						gS = (distE -cRange_door)/(middleWall_door - cRange_door);
					}
				}
				
				// gS 2.4 gives bottomY 3 and subHeight 0.4, so v is 40% of volume and heightY =
				// bottom.y+groundHeight+1.
				int bottomY = Mathf.CeilToInt(gS);
				float subHeight = gS - Mathf.FloorToInt(gS);
				int heightY = (bottomPoint.y + groundHeight + bottomY -ringWidth -2);
				
				// The first layer above the solid floor receives at least the fractional volume v,
				// which smooths the floor surface.
				int middleY = heightY +1;
                byte v = (byte)(volume * subHeight);
				
				//top
				float dist = coord.Distance(terrainC)/(maxRadius/2);
				if(dist > circleRadius){
					dist = (dist-circleRadius)/(1-circleRadius); 
				}
				else{
					dist =0f;
				}
				float cS = CeilSurface(nRand,x,z,maxA2,frequencyA2,maxB2,frequencyB2,maxC2,dist);
				int topY = Mathf.CeilToInt(cS);
				int topHeight = TopPoint.y -topY+1;
				int middleY2 = topHeight -1;

				for(int y = bottomPoint.y;y<=TopPoint.y;y++){
                    byte type = typeList[0].type;
					// Voxels inside the entrance sphere are skipped before any floor or ceiling
					// write, so the entrance stays open through solid layers.
					if(MathUtils.CheckInsideBox(entrance.x,entrance.y+largeWall_door/2,entrance.z,largeWall_door, largeWall_door/2, largeWall_door, x, y, z)){
						if(MathUtils.CheckInsideSphere(entrance,largeWall_door, new Vector3(x,y,z))){
							continue;
						}
					}
					// Floor layers can take secondary types; ceiling layers always use
					// typeList[0].
					if(y <= heightY || y >= topHeight){
						if(y <= heightY){
							type = CheckLargeSmallType(nRandList, typeList, IsRandomTypeAreaLarge, IsRandomTypeAreaSmall, x,y,z);
                        }
                        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type, WriteVolume(volume));
                        continue;
					}

					// Outside 0.7 of the normalised 3D radius, p rises linearly to 1 at the edge,
					// which closes the cave walls. With stuffValue 0.4 and dist2 0.85, p =
					// 0.4+0.6*0.5 = 0.7.
					float dist2 = Vector3.Distance(offset, new Vector3(x,y,z))/(maxRadius/2);
					//surface
					float p = stuffValue;
					if(dist2 > stuffValue2){
                        p = p + ((1 - p) * (dist2 - stuffValue2) / (1 - stuffValue2));
					}
					
					float doorwayFactor = 0;
					// At p >= 1 the voxel is solid unless the doorway factor lowers p enough for
					// noise to empty it.
					if(p >= 1)
					{ // ignore generate no voxel area
						// b carries over between iterations, so each branch resets it before use.
						b = volume;
						doorwayFactor = GetDoorWayFactor(x,y,z, offset_entrance, entrance, largeWall, smallRadius);
						if(doorwayFactor < 1)
						{
							p *= doorwayFactor;
							if(p >= 1)
							{
								b = volume;
							}
							else
							{
								float nV = Mathf.Abs((float)nRand.Noise((double)(x*frequency),(double)(y*frequency),(double)(z*frequency)));
								if(nV >= p){
									b = 0;
								}
								else{
									float doorFactor = 1f;
									// Softens the surface: when noise sits within offset2 below p,
									// the volume scales down, so p-nV of 0.01 gives half volume.
									if((p - nV) < offset2){
										doorFactor = (p - nV)/offset2;
									}
									b = (byte)(volume*doorFactor);
								}
							}
						}
						
					}
					else
					{ // generate no voxel area
						// Below full density, a voxel fills only where noise is under p, and the
						// doorway factor can still carve it away.
						float nV = Mathf.Abs((float)nRand.Noise((double)(x*frequency),(double)(y*frequency),(double)(z*frequency)));
						if(nV < p){
							doorwayFactor =GetDoorWayFactor(x,y,z, offset_entrance, entrance, largeWall, smallRadius);
							p *= doorwayFactor;
							if(p >= 1)
							{
								b = volume;
							}
							else if(nV >= p)
							{
								b = 0;
							}
							else
							{
								float doorFactor = 1f;
								if((p - nV) < offset2){
									doorFactor = (p - nV)/offset2;
								}
								b = (byte)(volume*doorFactor);
							}
						}
						else{
							b = 0;
						}
					}

					// The type is chosen even when b is 0; it is used only if something is
					// written.
					type = CheckLargeSmallType(nRandList, typeList, IsRandomTypeAreaLarge, IsRandomTypeAreaSmall, x,y,z);
					
					//bottom
					if(y == middleY || y == middleY2){
                        // Uses the larger of the noise volume and the floor fraction v on both the
                        // layer above the floor and the layer below the ceiling.
                        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type, WriteVolume((byte)Mathf.Max(b, v)));
                        continue;
					}
					// Zero-volume voxels are not written, so whatever the terrain already holds
					// there stays.
					if(b > 0){
                        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type, WriteVolume(b));
                    }
				}
			}
		}
		isGenerating = false;
		Debug.Log("VoxelDungeon: gen voxel end!");
	}

	static byte WriteVolume(byte volume)
	{
		// A volume of 128 is never written; it is stored as 129.
		return volume == 128 ? (byte)129 : volume;
	}

	//get terrain height value
	public static float GroundSurface(SimplexNoise nRand, int x, int z, float max0, float f0, float max1, float f1, float max2, float f2){
		// Sums three 2D noise octaves: a shifted low octave, a signed middle octave and a squared
		// shifted high octave. The absolute value of the last two keeps the result from dropping
		// far below valueA.
		float valueA = max0 *(float)nRand.Noise((double)(x*f0),(double)(z*f0)) *0.5f + 0.5f;
		float valueB = (float)(nRand.Noise((double)(x*f1),(double)(z*f1)));
		float valueB0 = max1 * valueB;
		float valueC = (float)(nRand.Noise((double)(x*f2),(double)(z*f2))) *0.5f + 0.5f;
		float valueC0 = max2 * valueC * valueC;
		return Mathf.Abs(valueC0 + valueB0) + valueA;
	}

	//get terrain/top height value
	public static float CeilSurface(SimplexNoise nRand, int x, int z, float max0, float f0, float max1, float f1, float max2, float edgeValue){
		float valueA = max0 *(float)nRand.Noise((double)(x*f0),(double)(z*f0)) *0.5f + 0.5f;
		float valueB = (float)(nRand.Noise((double)(x*f1),(double)(z*f1))) *0.5f + 0.5f;
		// Cubing the 0–1 noise biases the middle octave toward small depths, and edgeValue adds up
		// to max2 near the rim.
		float valueB0 = max1 * valueB * valueB *valueB;
		float valueE = max2 * edgeValue;
		return valueA + valueB0 + valueE;
	}

	//check point to entrance distance. smaller distance, smaller volume
	public static float GetDoorWayFactor(int x, int y, int z, Cyrivan.Maths.INTVECTOR3 end, Cyrivan.Maths.INTVECTOR3 entrance, float largeRadius, float smallRadius){
		// Only points above the entrance are affected: their distance to the entrance segment,
		// horizontally and then vertically, gives 0 inside smallRadius and ramps to 1 at
		// largeRadius. With 10 and 8, w = 9 gives 0.5.
		float v = 1;
		if(y > entrance.y){
			float d = MathUtils.PointToSegDist(x, z, end.x, end.z, entrance.x, entrance.z);
			float w = Mathf.Sqrt(d*d +(y - entrance.y) * (y - entrance.y));
			if(w < smallRadius){
				v = 0;
			}
			else if(w < largeRadius){
				v = 1 - (largeRadius - w)/(largeRadius - smallRadius);
			}
		}
		return v;
	}

	public static bool GetRandomTypeLargeArea(SimplexNoise nRand, int x, int z){
		float noise = (float)nRand.Noise((double)(largeAreaFrequency * x), (double)(largeAreaFrequency*z));
		// True when the noise lies outside the band, which marks the column as a large patch.
		if(noise > largeAreaThreshold02 && noise < largeAreaThreshold01){
			return false;
		}
		return true;
	}

	public static bool GetRandomTypeSmallArea(SimplexNoise nRand, int x, int z){
        float noise = (float)nRand.Noise((double)(MineAreafrequency * x), (double)(MineAreafrequency * z));
		if(noise > smallAreaThreshold02 && noise < smallAreaThreshold01){
			return false;
		}
		return true;
	}
	//voxels increase from main voxel to sub voxel, while frequency is from less to more.
	static float GetGenaram(float probability){
		// Maps probability to a noise band that keeps the main type: 0.1 gives 0.7, so the
		// secondary type appears only where |noise| >= 0.7. A probability of 1/3 or more gives 0,
		// which empties the band so the secondary type always wins.
		return 1 - Mathf.Min(probability*3, 1);
	}
	public static byte GetRandomTypeLarge(SimplexNoise nRand, byte mainType, VoxelTypeProb type, int x, int y, int z){
		float noise = (float)nRand.Noise((double)(largeGenFrequency * x), (double)(largeGenFrequency*y), (double)(largeGenFrequency*z));
		float param = GetGenaram(type.probability);
		if(noise > -param && noise < param){
			return mainType;
		}
		return type.type;
	}

	public static byte GetRandomTypeSmall(SimplexNoise nRand, byte mainType, VoxelTypeProb type, int x, int y, int z){
		float noise = (float)nRand.Noise((double)(smallGenFrequency * x), (double)(smallGenFrequency*y), (double)(smallGenFrequency*z));
		float param = GetGenaram(type.probability);
		if(noise > -param && noise < param){
			return mainType;
		}
		return type.type;
	}

	public static byte CheckLargeSmallType(List<SimplexNoise> nRandList, List<VoxelTypeProb> typeList, List<bool> isRandomTypeLargeArea, List<bool> isRandomTypeSmallArea, int x, int y, int z){
		// Secondary types are tried in list order, and the first one that changes the type is
		// returned. Later entries therefore never override earlier ones, and each test receives
		// the main type as mainType.
		byte type = typeList[0].type;
		for(int i=0; i<isRandomTypeLargeArea.Count; ++i){
			if(isRandomTypeLargeArea[i]){
				type = GetRandomTypeLarge(nRandList[i+1], type, typeList[i+1], x,y,z);
			}
			else if(isRandomTypeSmallArea[i]){
				type = GetRandomTypeSmall(nRandList[i+1], type, typeList[i+1], x,y,z);
			}

			if(type != typeList[0].type){
				return type;
			}
		}
		return type;
	}

	public static byte CheckSmallType(List<SimplexNoise> nRandList, List<VoxelTypeProb> typeList, List<bool> isRandomTypeLargeArea, List<bool> isRandomTypeSmallArea, int x, int y, int z){
		// Like CheckLargeSmallType, but it ignores the large flags and applies only the
		// small-patch test. Its loop length comes from the large list's Count.
		byte type = typeList[0].type;
		for(int i=0; i<isRandomTypeLargeArea.Count; ++i){
			if(isRandomTypeSmallArea[i]){
				type = GetRandomTypeSmall(nRandList[i+1], type, typeList[i+1], x,y,z);
			}
			if(type != typeList[0].type){
				return type;
			}
		}
		return type;
    }
}
