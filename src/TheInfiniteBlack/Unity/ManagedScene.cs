/*
 * MonoBehaviour base whose OnEnable and OnDisable are empty virtual hooks for subclasses.
 */
using UnityEngine;
using TheInfiniteBlack.Unity;

namespace TheInfiniteBlack.Unity
{
    public class ManagedScene : MonoBehaviour
    {
        public ManagedScene()
        { }

        protected virtual void OnEnable()
        { }

        protected virtual void OnDisable()
        { }
    }
}
