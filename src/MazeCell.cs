/*
 * Holds one grid cell's indices, its visited flag, and the floor and wall objects built for it.
 * Walls the loader never built are null, and walls removed later are destroyed.
 */
using UnityEngine;

//Object for wahtever a building block in this maze is - aka wall, floor, corner
public class MazeCell 
{
    public bool visited;        //Indicator for the maze algorithm
    public int row;             //Storage for x index
    public int column;          //Storage for z index
    public GameObject northWall;    //Each tile has 4 walls so that upper-left or bottom-right diagonals cannot be crossed
    public GameObject southWall;
    public GameObject eastWall;
    public GameObject westWall;
    public GameObject floor;    //Floor
}
