/*
 * A float rectangle stored as its four edges plus a private width and height, with containment
 * tests, corner and center getters, union and growth. The constructor, Set, merge and expand each
 * recompute whichever of the edge and size values they do not set directly.
 */
using UnityEngine;

//-------------------------------------------------------------------
//
//	this is just a rectangle with lower left coordinate system
//
//
//-------------------------------------------------------------------
public class RectLL
{
	//properties
	public float left;
	/// <summary>
	/// These edges are public, but Contains and the getters read left+width and bottom+height, so
	/// writing right or top directly does not move the edge they test.
	/// </summary>
	public float bottom;
	public float right;
	public float top;
	
	private float width;
	private float height;
	
	//member functions
	//constructor(s)
	public RectLL(float left,float bottom,float width,float height)
	{
		this.left = left;
		this.bottom = bottom;
		this.width = width;
		this.height = height;
		
		this.right = left + width;
		this.top = bottom + height;
	}
	
	public void Set(float left,float bottom,float width,float height)
	{
		this.left = left;
		this.bottom = bottom;
		this.width = width;
		this.height = height;
		
		this.right = left + width;
		this.top = bottom + height;
		
	}
	public bool Contains(Vector2 pos)
	{
		// Edges are inclusive: in a rect at (0,0) sized 10 by 10, the point (10,10) is contained.
		if(pos.x >= left 
		&& pos.x <= left + width
		&& pos.y >= bottom
		&& pos.y <= bottom + height)
		{
			return true;
		}
		return false;
	}
	
	public bool Contains(float x, float y)
	{
		if(x >= left 
		   && x <= left + width
		   && y >= bottom
		   && y <= bottom + height)
		{
			return true;
		}
		return false;
		
	}
	
	public Vector2 getCenter()
	{
		return new Vector2(left+width/2,bottom+height/2);
	}
	
	public Vector2 getLowerLeft()
	{
		return new Vector2(left,bottom);
	}
	public Vector2 getUpperLeft()
	{
		return new Vector2(left,bottom+height);
	}
	
	public Vector2 getLowerRight()
	{
		return new Vector2(left+width,bottom);
	}
	public Vector2 getLowerRightOffsetY(float offset)
	{
		return new Vector2(left+width,bottom+offset);
	}
	
	public Vector2 getUpperRight()
	{
		return  new Vector2(left+width,bottom+height);
	}
	public Vector2 getUpperRightWithOffset(Vector2 offset)
	{
		return  new Vector2(left+width+offset.x,bottom+height+offset.y);
	}
	
	public Vector2 getSize()
	{
		return new Vector2(this.width,this.height);
	}
	public Vector2 getHalfSize()
	{
		return new Vector2(this.width*.5f,this.height*.5f);
	}
	public float getWidth()
	{
		return this.width;
	}
	public float getHeight()
	{
		return this.height;
	}
	//replace current rectangle so it contains itself and incoming rect
	public void merge(RectLL r)
	{
		//check boundaries
		Vector2 ll = r.getLowerLeft();
		Vector2 ur = r.getUpperRight();
		// Only edges of r that reach past this rect move; with this at (0,0,10,10) and r at
		// (5,-2,10,4), the result spans left 0, bottom -2, right 15 and top 10, so width 15 and
		// height 12.
		if(ll.x < left)
		{
			this.left = ll.x;
		}
		if(ll.y < bottom)
		{
			this.bottom = ll.y;
			
		}
		Vector2 mypt = new Vector2(this.right,this.top);
		if(ur.x > mypt.x)
		{
			
			this.right = ur.x;
		}
		if(ur.y  > mypt.y)
		{
			
			this.top = ur.y;
		}
		
		this.width = this.right - this.left;
		this.height = this.top - this.bottom;
	}
	public void expand(float size)
	{
		// Grows only rightward and downward while left and top stay put, so expand(2) on
		// (0,0,10,10) gives right 12, bottom -2 and a size of 12 by 12.
		this.right += size;
		this.bottom -= size;
		
		this.width = this.right - this.left;
		this.height = this.top - this.bottom;
	}
	public void expand(float sizeX,float sizeY)
	{
		this.right += sizeX;
		this.bottom -= sizeY;
		this.width = this.right - this.left;
		this.height = this.top - this.bottom;
	}
	public override string ToString ()
	{
		return "RectLL: "+left+", "+bottom+", "+width+","+height;
	}
}
