<%@ Control Language="C#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid id="detailPagesGrid" runat="server" Bind="DetailPages" Key="DetailPageKey" Order="DisplayOrder" SortColumn="DisplayOrder"
  Columns="DetailPageKey,DisplayOrder,ClassName,ClassDescription,EffectiveDate,ExpireDate" />
<wx:Button id="addButton" runat="server" Text="Add" />
