// A sign-in form (data-salted-login) sends NenoSiri = MD5(MD5(password) + Salt), the Salt made by the server for this
// page; the password fields have no name, so no password itself is ever sent. A form with data-api is sent as JSON to
// that Web API address instead, with the page's anti-forgery token in the RequestVerificationToken header.
document.addEventListener("DOMContentLoaded", function () {
    var forms = document.querySelectorAll("form[data-salted-login]");
    for (var i = 0; i < forms.length; i++) {
        forms[i].addEventListener("submit", function (event) {
            var password = this.querySelector("input[type=password]").value;
            this.querySelector("input[data-salted], input[name=NenoSiri]").value = password ? md5(md5(password) + this.querySelector("input[name=Salt]").value) : "";
            // a new password is sent as its MD5, the form the database keeps
            var hashed = this.querySelectorAll("input[data-md5-of]");
            for (var j = 0; j < hashed.length; j++) {
                hashed[j].value = md5(document.getElementById(hashed[j].getAttribute("data-md5-of")).value);
            }
            var api = this.getAttribute("data-api");
            if (api) {
                event.preventDefault();
                var data = {}, fields = this.querySelectorAll("input[name]"), answer = this.querySelector(".answer");
                for (var k = 0; k < fields.length; k++) {
                    data[fields[k].name] = fields[k].value;
                }
                fetch(api, {
                    method: "POST", credentials: "same-origin", body: JSON.stringify(data),
                    headers: { "Content-Type": "application/json", "RequestVerificationToken": data.__RequestVerificationToken || "" }
                }).then(function (response) { return response.text(); }).then(function (text) { answer.textContent = text; });
            }
        });
    }
});
