/*
 * Plain value type for one achievement: the requirement and how many are needed, its sprite, name
 * and key, with the constructor starting it as not complete.
 */
using UnityEngine;

namespace game
{
    public struct Achievment
    {
        public string Need;
        public int NeedCount;
        public Sprite Image;
        public string Name;
        public bool isComplete;
        public string Key;


        public Achievment(string _need, int _needCount, Sprite _image, string _name,
                          string _key)
        {
            Need = _need;
            NeedCount = _needCount;
            Image = _image;
            Name = _name;
            isComplete = false;
            Key = _key;
        }
    }
}
