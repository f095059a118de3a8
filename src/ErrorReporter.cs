/*
 * Wraps the exception callback given when the host starts behind a Report method that can be
 * resolved as a service.
 */
using System;

namespace IxdaRex {
    class ErrorReporter {
        private Action<Exception> report;
        public ErrorReporter(Action<Exception> report) {
            this.report = report;
        }

        public void Report(Exception exception) {
            this.report(exception);
        }
    }
}
