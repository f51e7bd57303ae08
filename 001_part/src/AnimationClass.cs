/*
 * Groups idle, move and build animation arrays with private index counters and a footprint that
 * defaults to one by one.
 */
using UnityEngine;

public class AnimationClass
{
    public AnimStruct[] idle;
    public AnimStruct[] move;
    public AnimStruct[] build;
    private int idleIndex = 0;
    private int moveIndex = 0;
    private int dieIndex = 0;
    private int buildIndex = 0;

    public int sizeX = 1;
    public int sizeY = 1;


    public void PlayNextIdle(Renderer theTarget)
    {
       
    }
}
