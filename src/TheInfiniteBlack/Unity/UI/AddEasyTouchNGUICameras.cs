/*
 * At start, finds for each configured layer mask an NGUI camera that renders it, then adds both
 * the mask and that camera to the EasyTouch component on this object; a mask with no matching
 * camera is skipped.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
	
	[RequireComponent(typeof(EasyTouch))]
	public class AddEasyTouchNGUICameras : MonoBehaviour {
		public LayerMask[] forLayers;
		
		void Start() {
			EasyTouch et = GetComponent<EasyTouch>();

			for(int i=0; i<forLayers.Length; i++) {
				Debug.Log( string.Format( "add camera for layer: {0}, {1}", forLayers[i], forLayers[i].value ) );

				UICamera cam = FindCameraForLayer((int)forLayers[i]);
				if( cam == null ) {
					Debug.Log( string.Format( "------- cam is null" ) );
					continue;
				}

				et.nGUILayers = (LayerMask)(et.nGUILayers.value | forLayers[i].value);
				et.nGUICameras.Add(cam.GetComponent<Camera>());
			}
		}

		/// <summary>
		/// Returns the first UICamera in UICamera.list whose culling mask shares any bit with
		/// layerMask, so mask 256 matches a camera culling 768; returns null if none does.
		/// </summary>
		public static UICamera FindCameraForLayer(int layerMask) {
			for (int i = 0; i < UICamera.list.size; ++i)
			{
				UICamera cam = UICamera.list.buffer[i];
				Camera cachedCamera = cam.cachedCamera;
				if (cachedCamera != null && (cachedCamera.cullingMask & layerMask) != 0) {
					return cam;
				}
			}
			return null;
		}
	}
}
