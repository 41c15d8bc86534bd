/*
 * Story container holding a level count and a list of level entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Story
{
    public int levelsCount;
    public List<Level> levels;
}
