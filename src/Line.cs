/*
 * A line z = m·x + b in the XZ plane, built from a slope and intercept or from two points. It can
 * produce the perpendicular through a point and the crossing of two lines; Obstacle and
 * TangentDistanceComparer combine these to project a point onto a line.
 */
using UnityEngine;

public class Line {

	//y = mx + b
	public float m, b;

    public Line(float m, float b)
    {
        this.m = m;
        this.b = b;
    }

	/// <summary>
	/// Uses only x and z, so the y of both points is ignored.
	/// </summary>
	public Line(Vector3 start, Vector3 end) : this(start.x, start.z, end.x, end.z)	{}
	
	public Line(float x1, float y1, float x2, float y2)
	{
		// Example: (0,0) to (2,4) gives m = 2 and b = 0.
		m = (y2 - y1) / (x2 - x1);
		b = y1 - m*x1;
	}
	
	public Line getNormalLine(Vector3 center)
	{
		//slope of the normal line, could be zero so check later
		//if it's zero, that means that the normal line is
		//parallel to the y axis, so just set normal slope to
		//the largest float 
		//makes drawing the line possible
		float normalSlope = float.MaxValue;
		if(m != 0f)
		{
			// Perpendicular slopes multiply to -1, so m = 2 gives a normal slope of -0.5.
			normalSlope = (-1/m);
		}
		
		
		//subtract the normal slope times the x coord
		//from the object's z coord to get z intercept
		float zIntercept = (center.z - (normalSlope * (center.x)));
		
		//create new Line from the normal slope and zintercept
		return new Line(normalSlope, zIntercept);
	}
	
	/// <summary>
	/// Solves this.m·x + this.b = line.m·x + line.b for x, then evaluates line at x. Example: z =
	/// 2x and z = -0.5x + 5 cross at x = 2, z = 4. The result always has y = 0.
	/// </summary>
	public Vector3 getIntersection(Line line)
	{
		
		//subtract z intercepts, divide by the normal line's
		//slope - the target slope to get the intersecting x coord
		float x = ((this.b - line.b) / (line.m - this.m));
		
		//then take result and plug it into the orthogonal 
		//line's equation to get the z coord
		float z = (line.m * x) + line.b;
		
		//return new Vector3 with the x and z you've just found	
		return new Vector3(x, 0f, z);
	}
}
