using Proto.ProtoTransfers;

namespace Mahjong.UI.StaticUI
{
    /// <summary>
    /// Which buttons a message box shows.
    /// </summary>
    public enum MsgBoxStyle
    {
        Ok,          //显示Ok        提示框
        OkCancel,    //显示Ok,Cancel 确认框
        YesNo,       //显示Yes,No    是非框
        YesNoCancel, //显示Yes,No,Cancel 选择框
    }
    public enum MsgBoxResult
    {
        /// <summary>
        /// None is 0, the result before any button is pressed.
        /// </summary>
        None = 0,    //无返回值
        [Name("确定")]Ok,      //返回按Ok       
        [Name("是")]Yes,     //返回按Yes       
        [Name("否")]No,      //返回按No        
        [Name("取消")]Cancel,   //返回按Cancel    
    }
}
