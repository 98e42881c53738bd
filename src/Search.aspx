<%@ Page Language="C#" Src="Search.aspx.cs" Inherits="Searcher.Search" %>
<html>
<body>
<form id="Form1" runat="server">
	<asp:TextBox id="TextBoxQuery" runat="server" />
	<asp:Button id="ButtonSearch" runat="server" Text="Search" OnClick="ButtonSearch_Click" />
	<p><asp:Label id="LabelSummary" runat="server" Text="<%# Summary %>" /></p>
	<asp:Repeater id="Repeater1" runat="server" DataSource="<%# Results %>">
		<ItemTemplate>
			<p><a href="<%# DataBinder.Eval(Container.DataItem, "J_URL_bai") %>"><%# DataBinder.Eval(Container.DataItem, "J_title_bai") %></a><br />
			<%# DataBinder.Eval(Container.DataItem, "J_msgContent_bai") %><br />
			<%# DataBinder.Eval(Container.DataItem, "J_URL_bai") %></p>
		</ItemTemplate>
	</asp:Repeater>
	<p><asp:Repeater id="Repeater2" runat="server" DataSource="<%# Paging %>">
		<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "html") %> </ItemTemplate>
	</asp:Repeater></p>
	<asp:TextBox id="Textbox1" runat="server" />
	<asp:Button id="Button1" runat="server" Text="Search" OnClick="Button1_Click" />
</form>
</body>
</html>
