<%@ Control Language="C#" %>
<p>Select an asset type or one of its detail pages.</p>
