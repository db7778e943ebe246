<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetTypeDetailPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:GroupBox id="DetailGroupBox" runat="server" Text="Detail page">
      <wx:EditBox id="ebTitle" runat="server" Bind="AssetDetailPage.Title" />
      <wx:EditBox id="ClassName" runat="server" Required="true" Bind="AssetDetailPage.ClassName" />
      <wx:Button id="button2" runat="server" Text="..." />
      <wx:EditBox id="ebDescription" runat="server" Bind="AssetDetailPage.ClassDescription" />
      <wx:EditBox id="ebEffectiveDate" runat="server" DataType="Date" Bind="AssetDetailPage.EffectiveDate" />
      <wx:EditBox id="ebExpireDate" runat="server" DataType="Date" Bind="AssetDetailPage.ExpireDate" />
      <wx:EditBox id="eventNameEditBox" runat="server" Bind="AssetDetailPage.EventHandler.HandlerDisplayName" />
    </wx:GroupBox>
    <wx:NavigationBar id="NavigationBar1" runat="server">
      <wx:Button id="saveButton" runat="server" Text="Save" />
      <wx:Button id="closeButton" runat="server" Text="Close" />
    </wx:NavigationBar>
  </form>
</body>
</html>
