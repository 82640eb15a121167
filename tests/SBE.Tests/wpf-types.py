# Makes WPF's types loadable where WPF itself is absent (Linux): copies the WindowsDesktop reference
# assemblies into the test output with their ReferenceAssembly mark removed and lists them in the
# deps.json, so that a method of the program that merely names a WPF type can be compiled and run.
# Nothing of WPF runs: its members have no bodies.
# argv: the test project's deps.json, the output folder, then the reference assemblies.
import json
import os
import sys

deps, out = sys.argv[1], sys.argv[2]
data = json.load(open(deps))
target = next(iter(data['targets'].values()))
project = os.path.basename(deps)[:-len('.deps.json')] + '/'
runtime = next(v for k, v in target.items() if k.startswith(project)).setdefault('runtime', {})
for ref in sys.argv[3:]:
    image = open(ref, 'rb').read().replace(b'ReferenceAssemblyAttribute\0', b'ReferenceAssemblyAttributX\0')
    open(os.path.join(out, os.path.basename(ref)), 'wb').write(image)
    runtime[os.path.basename(ref)] = {'assemblyVersion': '10.0.0.0', 'fileVersion': '10.0.0.0'}
json.dump(data, open(deps, 'w'), indent=2)
