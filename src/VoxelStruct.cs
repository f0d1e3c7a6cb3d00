/*
 * Plain mutable integer pairs and triples whose x, y and z fields are set by their constructors.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.Maths;

public struct Ints2
{
	public int x;
	public int y;
	public Ints2(int x_, int y_){
		x = x_; 
		y = y_;
	}
}

public struct Ints3
{
	public int x;
	public int y;
	public int z;
	public Ints3(int x_, int y_, int z_){
		x = x_; 
		y = y_;
		z = z_;
	}
}
