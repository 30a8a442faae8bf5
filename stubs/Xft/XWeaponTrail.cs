// Stand-in for X-WeaponTrail's XWeaponTrail (the plug-in is not available here) with this project's additions
// (pause, progress, speed colours): it keeps what it is given and the positions it sweeps; no mesh is built.
using System.Collections.Generic;
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        public Material MyMaterial;
        public int MaxFrame = 14;

        // The trail's mesh object (made once by Init, a root object).
        public GameObject mMeshObj;
        public bool Active;
        public bool isPausing;
        public bool Fading;
        public float FadeTime;
        // World positions swept while active, newest last.
        public List<Vector3> Points = new List<Vector3>();

        public float NowPercent;
        public int NowIndex;
        public List<float> Speeds = new List<float>();
        public List<float> Percents = new List<float>();
        public Dictionary<int, Color> SpeedColors = new Dictionary<int, Color>();
        public int MaxSpeed;

        float fadeElapsed;

        public void Init()
        {
            if (mMeshObj != null) return;
            mMeshObj = new GameObject("_XWeaponTrailMesh: " + gameObject.name);
        }

        public void Activate()
        {
            Init();
            Active = true;
            Fading = false;
            fadeElapsed = 0f;
            Points.Clear();
            mMeshObj.SetActive(true);
        }

        // The trail goes on for fadeTime seconds (while not paused), then ends.
        public void StopSmoothly(float fadeTime)
        {
            Fading = true;
            FadeTime = fadeTime;
            fadeElapsed = 0f;
        }

        // While pausing the trail keeps its shape: nothing is added and the fade waits.
        public void PauseSet(bool pause)
        {
            isPausing = pause;
        }

        // Drops the trail swept so far; the mesh object stays.
        public void DestroyTrail()
        {
            Points.Clear();
        }

        public void SetNowPercent(float percent, int index)
        {
            NowPercent = percent;
            NowIndex = index;
        }

        public void InitTrailSpeedColorInfo(List<float> speeds, List<float> percents)
        {
            Speeds = new List<float>(speeds);
            Percents = new List<float>(percents);
        }

        public void SetTrailSpeedColor(int index, Color color)
        {
            SpeedColors[index] = color;
        }

        public void SetTrailMaxSpeed(int maxSpeed)
        {
            MaxSpeed = maxSpeed;
        }

        void LateUpdate()
        {
            if (!Active || isPausing) return;
            Points.Add(transform.position);
            if (Points.Count > MaxFrame) Points.RemoveAt(0);
            if (Fading)
            {
                fadeElapsed += Time.deltaTime;
                if (fadeElapsed >= FadeTime)
                {
                    Active = false;
                    Fading = false;
                    if (mMeshObj != null) mMeshObj.SetActive(false);
                }
            }
        }
    }
}
