// Stand-in for the Unity engine's physics, camera and animation components: a plain replacement,
// not the engine. Every collider is a sphere round its object's position; rigidbodies have mass 1
// and no gravity; a camera only casts rays; an animation only remembers its clips.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public sealed class CharacterController : Collider
    {
        // Moves by speed·deltaTime across the ground, with no vertical move.
        public void SimpleMove(Vector3 speed)
        {
            var step = speed * Time.deltaTime;
            step.y = 0;
            transform.position += step;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force) => velocity += force * 0.02f;
    }

    public sealed class Collision
    {
        public readonly GameObject gameObject;

        internal Collision(GameObject other) => gameObject = other;

        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Transform transform;
        public Rigidbody rigidbody;
    }

    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        // The nearest non-trigger collider of an active object along the ray within maxDistance,
        // leaving out one that the ray starts inside.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var unit = direction.normalized;
            var nearest = maxDistance;
            var found = false;
            foreach (var collider in Host.Colliders())
            {
                var center = collider.transform.position;
                var toCenter = center - origin;
                var along = Vector3.Dot(toCenter, unit);
                var squaredRadius = collider.radius * collider.radius;
                var squaredMiss = toCenter.sqrMagnitude - along * along;
                if (collider.isTrigger || toCenter.sqrMagnitude <= squaredRadius || squaredMiss > squaredRadius)
                    continue;
                var distance = along - MathF.Sqrt(squaredRadius - squaredMiss);
                if (distance < 0 || distance > nearest)
                    continue;
                nearest = distance;
                found = true;
                var point = origin + unit * distance;
                hitInfo = new RaycastHit { point = point, normal = (point - center).normalized, transform = collider.transform, rigidbody = collider.rigidbody };
            }
            return found;
        }
    }

    public sealed class Camera : Component
    {
        public float fieldOfView = 60;

        public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.camera).FirstOrDefault(camera => camera != null);

        // A ray from the camera through a screen point (pixels from the bottom left corner).
        public Ray ScreenPointToRay(Vector3 position)
        {
            var height = MathF.Tan(fieldOfView * MathF.PI / 360);
            var width = height * Screen.width / Screen.height;
            var local = new Vector3((2 * position.x / Screen.width - 1) * width, (2 * position.y / Screen.height - 1) * height, 1);
            return new Ray { origin = transform.position, direction = transform.rotation * local };
        }
    }

    public sealed class Animation : Component
    {
        Dictionary<string, AnimationState> states;
        string playing;

        public AnimationState this[string name]
        {
            get
            {
                states ??= new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out var state))
                    states[name] = state = new AnimationState();
                return state;
            }
        }

        public void CrossFade(string animation) => playing = animation;

        public bool IsPlaying(string name) => playing == name;
    }

    public sealed class AnimationState
    {
        public float speed = 1;
    }
}
