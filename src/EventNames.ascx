<%@ Control Language="C#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid id="handlerGrid" runat="server" Bind="Welririx.AssetManagement.EventHandlerCollection" Key="HandlerKey" Columns="HandlerKey,HandlerDisplayName" />
