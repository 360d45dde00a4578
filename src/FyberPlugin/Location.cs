using UnityEngine;

namespace FyberPlugin
{
    /// <summary>
    /// Plain holder for a longitude/latitude pair; both start at 0.
    /// </summary>
    public class Location 
    {
        public double Long
        { get; set; }
        public double Lat { get; set; }
    }
}
