/*
 * Facebook dialog choices with fixed integers: web view is 0, share switch 1.
 */
namespace NativeDialogModes {
  public enum eModes {
    WEBVIEW_DIALOG_MODE=0,
    FAST_APP_SWITCH_SHARE_DIALOG=1,
  }
}    
