// Stand-in for the brand UI library's status control states, which are not part of this source.
// It holds every state name the licence manager programs use.
namespace JaldeMex.BrandIdentity.Controls.StatusControl
{
    public enum ControlStatus
    {
        None, Default, Base, Initial, Unknown,
        Busy, Processing, InProgress, Loading, Fetching, Deleting, Waiting,
        Success, OK, Ok, Passed, Valid,
        Failed, Fail, Failure, Error, NG, Invalid, Warning,
        Selected, Visible, Collapsed,
    }
}
