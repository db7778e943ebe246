<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:Tree id="AssetTypeTree" runat="server" />
    <wx:Area id="DetailViewer" runat="server" />
  </form>
</body>
</html>
