/*
 * Plain data holder pairing a name with a list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class Data
{ 
     public string name;

    public List<string> strS;

}
