public partial class DeferredTabControl
{
  ///<summary>
  ///Required designer variable.
  ///</summary>
  private System.ComponentModel.IContainer components;	//required by designer
    protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }
    private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
  }
}
