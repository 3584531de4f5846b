/*
 * Editor test rig for watching Unity's lifecycle callbacks. Context-menu commands create a child
 * from a prefab or as an empty object, attach EchoScriptExecutionEvents, and switch the child or
 * the component on and off. The echo component logs each Awake, Start, OnEnable, OnDisable and
 * OnDestroy with the frame count and RealTime.time, so call order and timing can be read from the
 * console. The enable and disable commands need the child and component to exist first.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TheInfiniteBlack.Unity.Map {
    public class TestScriptExecutionOrder : MonoBehaviour {
    
        public Transform childPrefab;
    
        /// <summary>
        /// Only the latest child is tracked; making another leaves the previous one under the
        /// parent with no reference to it.
        /// </summary>
        private GameObject           _child;
        private EchoScriptExecutionEvents _childComponent;
       
        /// <summary>
        /// Return everything to its original state.
        /// </summary>
        [ContextMenu("Reset Test")] 
        public void ResetTest () {
            // Destroy takes effect at the end of the frame, so the echo component's OnDisable and
            // OnDestroy are logged after this method returns.
            _childComponent = null;
            if (_child) Destroy(_child);
        }
    
        /// <summary>
        /// Instantiate the prefab.
        /// </summary>
        [ContextMenu("Instantiate Prefab")]
        public void InstantiateFromPrefab () {
            var parent = gameObject;
            // Cloning the prefab's Transform clones its whole GameObject. The child is then placed
            // exactly on the parent, with unit scale and the parent's layer.
            _child = ((Transform)Instantiate(childPrefab, Vector3.zero, Quaternion.identity)).gameObject;
            _child.name = "prefab child";
            var childTransform = _child.transform;
            childTransform.parent        = parent.transform;
            childTransform.localPosition = Vector3.zero;
            childTransform.localRotation = Quaternion.identity;
            childTransform.localScale    = Vector3.one;
            _child.layer           = parent.layer;
        }
    
        /// <summary>
        /// Instantiate an empty GameObject.
        /// </summary>
        [ContextMenu("Instantiate Empty")]
        public void InstantiateEmptyGameObject () {
            var parent = gameObject;
            _child = new GameObject("empty child");
            var childTransform = _child.transform;
            childTransform.parent        = parent.transform;
            childTransform.localPosition = Vector3.zero;
            childTransform.localRotation = Quaternion.identity;
            childTransform.localScale    = Vector3.one;
            _child.layer           = parent.layer;
        }
    
        /// <summary>
        /// Add the test component to the child.
        /// </summary>
        [ContextMenu("Add Component")] 
        public void AddEchoComponent () {
            // With no child, an empty one is made first, so one command shows Awake and OnEnable
            // firing on a new active object.
            if (_child == null) InstantiateEmptyGameObject();
            _childComponent = _child.AddComponent<EchoScriptExecutionEvents>();
        }
    
        /// <summary>
        /// Enable the gameobject.
        /// </summary>
        [ContextMenu("Enable GameObject")] 
        public void EnableGameObject() {
            _child.gameObject.SetActive(true);
        }
    
        /// <summary>
        /// Enable the component.
        /// </summary>
        [ContextMenu("Enable Component")] 
        public void EnableComponent () {
            // Setting enabled calls OnEnable or OnDisable only while the child GameObject is
            // active.
            _childComponent.enabled = true;
        }
    
        /// <summary>
        /// Disable the GameObject.
        /// </summary>
        [ContextMenu("Disable GameObject")] 
        public void DisableGameObject () {
            _child.gameObject.SetActive(false);
        }
    
        /// <summary>
        /// Disable the component.
        /// </summary>
        [ContextMenu("Disable Component")] 
        public void DisableComponent () {
            _childComponent.enabled = false;
        }
    }

    public class EchoScriptExecutionEvents : MonoBehaviour {

        /// <summary>
        /// Awake, OnEnable, Start and the others each log the object's name, so logs from several
        /// children can be told apart.
        /// </summary>
        void Awake () {
            Debug.Log($"{name}: TestComponentEvents.Awake() frame:{Time.frameCount} time:{RealTime.time}");
        }

        void Start () {
            Debug.Log($"{name}: TestComponentEvents.Start() frame:{Time.frameCount} time:{RealTime.time}");
        }
    
        void OnEnable () {
            Debug.Log($"{name}: TestComponentEvents.OnEnable() frame:{Time.frameCount} time:{RealTime.time}");
        }
    
        void OnDisable () {
            Debug.Log($"{name}: TestComponentEvents.OnDisable() frame:{Time.frameCount} time:{RealTime.time}");
        }
    
        void OnDestroy () {
            Debug.Log($"{name}: TestComponentEvents.OnDestroy() frame:{Time.frameCount} time:{RealTime.time}");
        }
    }
}
