// Stand-in for the MeltaRa trails package's TrailRenderer_Base and SmokePlume (the package is not available
// here): the positions a trail keeps; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace MeltaRa.Effects.Trails
{
    public class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit = true;
        // World positions of this object, one per frame while emitting, oldest first.
        public List<Vector3> Positions = new List<Vector3>();

        protected virtual void LateUpdate()
        {
            if (Emit) Positions.Add(transform.position);
        }

        // Moves every kept position by the offset (as when the emitter's frame of reference moves).
        public void Translate(Vector3 offset)
        {
            for (int i = 0; i < Positions.Count; ++i) Positions[i] += offset;
        }
    }

    public class SmokePlume : TrailRenderer_Base
    {
        public Vector3 ConstantForce = Vector3.zero;

        void Update()
        {
            for (int i = 0; i < Positions.Count; ++i) Positions[i] += ConstantForce * Time.deltaTime;
        }
    }
}
