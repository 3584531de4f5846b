/*
 * Button that either recentres the sector map on the player's sector or keeps zooming in or out
 * while it is held. OnPress only records the held state. Update issues a zoom step every frame,
 * and once zooming has begun and the map controller reports no zoom in progress, it ends the press
 * itself, which calls MapZoomEnd.
 */
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity
{
    public class MapZoomButton : Spellbook.Unity.SBUI.SBUIButton
    {
        public enum ZoomType
        {
            In,
            Out,
            CenterMap
        }

        public ZoomType type;

        private bool _isPressed;
        private bool _isZooming;

        protected override void OnPress(bool isDown)
        {
            base.OnPress(isDown);
            if (type == ZoomType.CenterMap)
            {
                // isDown is not checked, so both press and release recentre the map.
                PreInstantiatedSingleton<SectorMap>.Instance.controller.TranslateToPlayerSector(false);
            }
            else
            {
                if (isDown)
                {
                    _isPressed = true;
                }
                else if (_isPressed)
                {
                    _isPressed = false;
                    _isZooming = false;
                    PreInstantiatedSingleton<KeyboardMapController>.Instance.MapZoomEnd();
                }
            }
        }

        protected override void Update()
        {
            if (_isPressed)
            {
                // On the first held frame _isZooming is false, so at least one zoom is issued
                // before the controller's state is checked.
                if (_isZooming == true && PreInstantiatedSingleton<SectorMap>.Instance.controller.isZooming == false)
                {
                    OnPress(false);
                }
                else
                {
                    _isZooming = true;
                    switch (type)
                    {
                        case ZoomType.In:
                            PreInstantiatedSingleton<KeyboardMapController>.Instance.MapZoomIn();
                            break;
                        case ZoomType.Out:
                            PreInstantiatedSingleton<KeyboardMapController>.Instance.MapZoomOut();
                            break;
                    }
                }
            }
        }
    }
}
