/// <summary>
/// Bank item list: ties GeneralItemScrollViewBase to BankViewContext and adds nothing of its own.
/// </summary>
public class BankItemScrollView : GeneralItemScrollViewBase<BankViewContext> {}
