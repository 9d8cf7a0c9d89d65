<%@ Application Inherits="ch41.Global" %>
