<%@ Application Inherits="ch111.Global" %>
