<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetDetailPagePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:GroupBox id="GroupBox1" runat="server" Text="Detail page">
      <wx:RadioButtonArray id="rbaDetail" runat="server" Options="1=Create a new page,2=Edit the page,3=Select a page,4=Remove the page" />
    </wx:GroupBox>
    <wx:NavigationBar id="ngDetail" runat="server" />
  </form>
</body>
</html>
