/*
 * Callback type that receives one MetaSetting and returns nothing, so handlers can be stored and
 * invoked later.
 */
namespace MetaUI
{

    public delegate void SettingChangedHandler(MetaSetting setting);
}
